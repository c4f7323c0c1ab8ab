/*
 * Plays the game's sound effects through an XACT audio engine, sound bank and wave bank that init
 * loads. init must run before process or most play methods, because they use the engine and bank
 * fields directly. process runs every frame: it updates the engine and counts down three cooldown
 * timers by game.frameTimeX. The explosion and boss line-fire methods check and rearm those
 * timers, so repeat calls within a cooldown play nothing; the other play methods start a named cue
 * on every call.
 */
using Microsoft.Xna.Framework.Audio;

namespace AudioGame
{
    public class CaudioMgr
    {
        private Game1 game;

        private AudioEngine engine;
        private SoundBank soundBank;
        private WaveBank waveBank;

        /// <summary>
        /// Cooldowns measured in the same units as game.frameTimeX; a cue guarded by one can play
        /// only once its timer is zero or below.
        /// </summary>
        float exploTimer = 0.0f;
        float lineTimer = 0.0f;
        float preLineTimer = 0.0f;

        public CaudioMgr(Game1 gamePtr)
        {
            game = gamePtr;
            
            exploTimer = 0.0f;
            lineTimer = 0.0f;
            preLineTimer = 0.0f;
        }

        public void init()
        {
            // The engine must exist before either bank, since both bank constructors take it.
            engine = new AudioEngine("Content/AG.xgs");

            soundBank = new SoundBank(engine, "Content/Sound Bank.xsb");
            waveBank = new WaveBank(engine, "Content/Wave Bank.xwb");
        }

        public void process()
        {
            // Advances XACT's internal state each frame; cues started by the play methods rely on
            // this regular call.
            engine.Update();

            // Unlike the two timers below, this one keeps falling below zero; playExplosion treats
            // any non-positive value as ready.
            exploTimer -= game.frameTimeX;

            if (lineTimer > 0.0f)
            {
                lineTimer -= game.frameTimeX;
            }

            if (preLineTimer > 0.0f)
            {
                preLineTimer -= game.frameTimeX;
            }
        }

        public void setSFXVolume(float v)
        {
            // Changes the volume of every cue assigned to the Default category at once.
            engine.GetCategory("Default").SetVolume(v);
        }

        public void playExplosion()
        {
            // Allows at most one explosion per 0.1 of frameTimeX, so ten calls in one frame play a
            // single cue.
            if (exploTimer > 0)
                return;

           exploTimer = 0.1f;
                
            // Next(3) returns 0, 1 or 2, so each of the three explosion cues has an equal chance.
            switch(game.rand.Next(3)){

                case(0):soundBank.PlayCue("explosion1");break;
                case(1):soundBank.PlayCue("explosion2");break;
                case(2):soundBank.PlayCue("explosion3");break;
            }
        }

        public void playFire()
        {
            soundBank.PlayCue("fire");
        }

        public void playUi1()
        {
            soundBank.PlayCue("ui1");   
        }

        public void playUiSelect()
        {
            soundBank.PlayCue("ui_select");
        }
        
        public void playUiBack()
        {
            soundBank.PlayCue("ui_back");
        }

        public void playBigExplosion()
        {
            soundBank.PlayCue("BigExplosion");
        }

        public void playInWoosh()
        {
            // Unlike most play methods here, this one returns quietly if init has not run yet.
            if (soundBank == null) { return; }

            // Next(16) yields 0 to 15 and every value has a case, so each call plays exactly one
            // of sixteen woosh cues, each with a 1 in 16 chance.
            switch (game.rand.Next(16))
            {
                case (0): soundBank.PlayCue("ui_in_woosh"); break;
                case (1): soundBank.PlayCue("ui_woosh_1"); break;
                case (2): soundBank.PlayCue("ui_woosh_2"); break;
                case (3): soundBank.PlayCue("ui_woosh_3"); break;
                case (4): soundBank.PlayCue("ui_woosh_4"); break;
                case (5): soundBank.PlayCue("ui_woosh_5"); break;
                case (6): soundBank.PlayCue("ui_woosh_6"); break;
                case (7): soundBank.PlayCue("ui_woosh_7"); break;
                case (8): soundBank.PlayCue("ui_woosh_8"); break;
                case (9): soundBank.PlayCue("ui_woosh_9"); break;
                case (10): soundBank.PlayCue("ui_woosh_10"); break;
                case (11): soundBank.PlayCue("ui_woosh_11"); break;
                case (12): soundBank.PlayCue("ui_woosh_12"); break;
                case (13): soundBank.PlayCue("ui_woosh_13"); break;
                case (14): soundBank.PlayCue("ui_woosh_14"); break;
                case (15): soundBank.PlayCue("ui_woosh_15"); break;
                
            }

        }

        public void playFadeWoosh()
        {
            if (soundBank == null) { return; }
            soundBank.PlayCue("ui_woosh_fade");
        }

        public void playShipHit()
        {
        }

        public void playBackWoosh()
        {
            soundBank.PlayCue("ui_back_woosh");
        }

        public void playAlarm()
        {
            soundBank.PlayCue("alarm");
        }

        public void playBossPreLineFire()
        {
            if (preLineTimer > 0.0f)
                return;
            
            // This gap is longer than line fire's 0.02, so repeated pre-line calls within 0.3 of
            // frameTimeX play only once.
            preLineTimer = 0.3f;
            
            soundBank.PlayCue("bossPreLineFire");
        }

        public void playBossLineFire()
        {
            if (lineTimer > 0.0f)
                return;

            lineTimer = 0.02f;
            
            soundBank.PlayCue("bossLineFire");
        }

        public void playBossBlobFire()
        {
            soundBank.PlayCue("bossBlobFire");
        }

        public void playBossMissileFire()
        {
            soundBank.PlayCue("bossMissileFire");
        }

        public void playBossFireCircles()
        {
            soundBank.PlayCue("bossFireCircles");
        }
    }
}

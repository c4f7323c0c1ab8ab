/*
 * Shows the pre-game countdown. openIntroScreen pauses music and stamps the song title, a caution
 * line, two images, a "3, 2, 1" countdown and a go line. process counts the timer up. It keeps the
 * music paused and rumbles the pad every 1.5 units until the timer passes 3, then resumes the
 * music, starts the game and switches the palette to white.
 */
using SpriteSheetRuntime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AudioGame
{
    public class CintroUI
    {
        private Game1 game;
        private float timer;
        private float atimer;

        public CintroUI(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void openIntroScreen()
        {
            Color col= game.colWhite;
            
            // Only the red channel of this colour changes below, so the countdown digits brighten
            // from 100 to 255 red.
            col = game.colBlack;

            float y = game.safeY + 20;

            timer = 0.0f;
            atimer = 0.0f;

            MediaPlayer.Pause();

            game.spotEffectMgr.doStampInEffect(game.music.getCurrSongTitleFast(), null, new Vector2(640, y), game.colTitle, 0f, 1f, 0.1f, true, true);
            y += 80;
            game.spotEffectMgr.doStampInEffect(strings.Caution, null, new Vector2(640, y), game.colTitle, 0, 1, 0.2f, true, false);
            y += 150;
            
            game.spotEffectMgr.doStampInEffect("", game.glass, new Vector2(640, y), game.colWhite, 0f, 0.6f, 0.4f, true, false);
            game.spotEffectMgr.doStampInEffect("", game.beatHazard, new Vector2(640, y), game.colWhite, .1f, 1f, 0.4f, true, false);
            
            
            col.R =(byte) 100;
            y += 120;
            game.spotEffectMgr.doStampInEffect("3", null, new Vector2(640, y), col, 0f, 1f, 2.0f, true, false);
            col.R = (byte)150;
            y += 40;
            game.spotEffectMgr.doStampInEffect("2", null,new Vector2(640, y), col, 0f, 1f, 2.1f, true, false);
            col.R = (byte)200;
            y += 40;
            game.spotEffectMgr.doStampInEffect("1", null, new Vector2(640, y), col, 0f, 1f, 2.2f, true, false);
            col.R = (byte)255;
            y += 80;
            game.spotEffectMgr.doStampInEffect(strings.Go, null, new Vector2(640, y), col, 0f, 3f, 3, true, false);

      
        }

        public void process()
        {
            // Past 1 unit, a stopped player freezes the countdown by returning before the timer,
            // the start check and the rumble.
            if (timer > 1.0f)
            {
                if (MediaPlayer.State == MediaState.Stopped)
                {
                return;
                }
            }

            timer += game.frameTimeX;

            // Beyond 3 the game starts with the music resumed and white colours.
            if (timer > 3.0f)
            {
                MediaPlayer.Resume();
                game.startGame();
                game.colourMgr.setWhiteColours();
            }
            else
            {
                // Keeps forcing the pause in case playback restarted during the countdown.
                if (MediaPlayer.State == MediaState.Playing)
                    MediaPlayer.Pause();
            }

            // atimer starts at 0, so the first call rumbles at once, then every 1.5 units.
            atimer -= game.frameTimeX;
            if (atimer < 0.0f)
            {
                atimer = 1.5f;
                game.vibeMgr.doWarnRumble();
            }
        }

        public void draw()
        {
        }
    }
}

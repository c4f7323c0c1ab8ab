/*
 * Animates and draws one particle-style effect. process() runs first each update and retires the
 * effect (clears inUse) once it leaves the 1280x720 area or its own lifetime runs out. It then
 * dispatches on effectType to a step that moves it, decays it or spins it. draw() dispatches on
 * the same type to a routine that builds colour and size into the shared scratch fields col and s.
 * Several effect types take their colour and size from the music's sample power for soundIdx, so
 * they pulse with the track. Expiring debris asks effectMgr to spawn further debris and thrust
 * effects.
 */
using System;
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
    public class Ceffect
    {
        Game1 game;
        /// <summary>
        /// Cleared by process() when the effect expires or goes off screen; callers use it to tell
        /// live effects from free ones.
        /// </summary>
        public bool inUse;
        public bool isBlur;
        public int soundIdx;
        public EeffectType effectType;
        /// <summary>
        /// Added to Esprite.Debris in drawDebris to pick one of several consecutive debris sprites.
        /// </summary>
        public int spriteOffest;
        public float scale;
        public Vector2 pos;
        public Vector2 vel;
        /// <summary>
        /// Only the ExploThrust type reads and decays this; it sets both the fade and the lifetime
        /// of that effect.
        /// </summary>
        public float len;
        public float rot;
        public float rotRate;
        /// <summary>
        /// Counts down by frame time in most process steps; the draw routines use it as a fade or
        /// size factor.
        /// </summary>
        public float timer;
        public byte grey;

        /// <summary>
        /// Scratch colour and scale shared by the draw routines; each routine overwrites them
        /// before use.
        /// </summary>
        Color col;
        float s;


       
        public Ceffect(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void draw()
        {
            // Effect types with no case here draw nothing.
            switch (effectType)
            {
                case EeffectType.ExploThrust: drawExploThrust(); break;
                case EeffectType.DebrisThrust: drawDebrisThrust(); break;
                case EeffectType.TurretPreFire: drawTurretPreFire(); break;
                case EeffectType.Debris: drawDebris(); break;
                case EeffectType.Flash: drawFlash(); break;
                case EeffectType.Ring: drawRing(); break;

  
            }
        }

        private void drawDebrisThrust()
        {

            float pex = timer;
            byte alpha = 150;


            // Colour and size follow the current sample power of this effect's sound slot.
            col = game.music.getSamplePowerColor(soundIdx, 1);
            if (isBlur)
                s = Math.Abs(game.music.getSamplePowerExp(soundIdx, 2)) * 2.3f;
            else
                s = Math.Abs(game.music.getSamplePowerExp(soundIdx, 2));
            // Squaring sharpens the pulse before the clamp: an exponent of 0.5 gives 0.25 when not
            // blurred, and 1.15 squared gives 1.3225 when blurred.
            s *= s;

            if (s < 0.1f)
                s= 0.1f;

            if (s > 2.0f)
                s = 2.0f;

            // Counts every thrust effect drawn this frame; drawExploThrust adds to the same
            // counter.
            game.effectMgr.thurstCount++;

            col.A = alpha;
            game.spriteDraw(null, pos, col, (float)rot, s, false, isBlur, game.effectMgr.blurMod, Esprite.photon2);


            col = game.colWhite;

            col.A = alpha;
            // pex is the timer, so the glow shrinks as processDebrisThrust counts the timer down.
            game.spriteDraw(null, pos, col, 0, pex * .05f, false, false, 0, Esprite.glow);
        }

        private void drawExploThrust()
        {
            float power = 0.0f;
            float pex = 0.0f;
           
            // Passed in the angle argument, so the photon sprite's angle jumps with the music.
            power = game.music.getSamplePower(soundIdx) * 6.2f;
            
            game.effectMgr.thurstCount++;

            // Fade factor: len capped at 1 after scaling by 0.2, times timer. For example len 10
            // and timer 0.8 give pex 0.8, so the photon alpha is 120, the flare alpha 80 and the
            // flare scale 0.392.
            pex = len * 0.2f;
            if (pex > 1.0f)
                pex = 1.0f;

            pex *= timer;

            col = game.music.getSamplePowerColor(soundIdx,1);
            if (isBlur)
                s = Math.Abs(game.music.getSamplePowerExp(soundIdx, 2)) * 2.3f;
            else
                s = Math.Abs(game.music.getSamplePowerExp(soundIdx, 2)) * 3.0f;
            // Squared and clamped to 0.15..1. A non-blurred exponent of 0.2 gives (0.6)^2 = 0.36.
            s *= s;

            if (s < 0.15f)
                s = 0.15f;

            if (s > 1.0f)
                s = 1.0f;

             col.A = (byte)(pex * 150.0f);
             game.spriteDraw(null, pos, col, power, s, false, isBlur, game.effectMgr.blurMod, Esprite.photon2);

             col = game.colWhite;
     
             col.A = (byte)(pex * 100.0f);
             game.spriteDraw(null, pos, col, (float)rot, pex * .49f, false, false, 10, Esprite.flare);

             col.A = (byte)(pex * 150.0f);
            game.spriteDraw(null, pos, col, 0, pex * .1f, false, false, 5, Esprite.glow);
        }


        private void drawTurretPreFire()
        {
            // A fixed half scale with blur always on; only the colour follows the music.
            col = game.music.getSamplePowerColor(soundIdx, 0);
            
            s = 0.5f;
            col.A = (byte)100;
            game.spriteDraw(null, pos, col, (float)rot, (float)s, false, true, 25, Esprite.preFire);
        }

        private void drawDebris()
        {
            // Debris is plain grey at full opacity, so the colour is rebuilt from grey and ignores
            // music.
            col.A = (byte)255;
            col.R = col.G = col.B = grey;
            s = scale;
            game.spriteDraw(null, pos, col, (float)rot, (float)s, false, false, 15, Esprite.Debris + spriteOffest);
        }

        private void drawFlash()
        {
            col = game.music.getSamplePowerColor(soundIdx, 0);
            s = scale;
            // Alpha is 255 from timer 1 down to 0.5, then fades out.
            col.A = (byte)(Math.Min(timer*2.0f, 1.0f)*255.0f);
            game.spriteDraw(null, pos, col, (float)rot, (float)s, false, false, 15, Esprite.glow);
        }

        private void drawRing()
        {
            col = game.music.getSamplePowerColor(soundIdx, 0);
            s = scale;
            col.A = (byte)(timer * 180.0f);

            game.spriteDraw(null, pos, col, (float)rot, (float)s, false, false, 15, Esprite.ring);
        }

        public void process()
        {
            // Off-screen effects retire here before their type step runs, so debris that leaves
            // the screen never spawns fragments.
            if (pos.X < 0.0f)
            {
     
                inUse = false;
                return;
            }
            else
            if (pos.Y < 0.0f)
            {
             
                inUse = false;
                return;
            }
            else
            if (pos.X > 1280.0f)
            {
         
                inUse = false;
                return;
            }
            else
            if (pos.Y > 720.0f)
            {
        
                inUse = false;
                return;
            }

            switch (effectType)
            {
                case EeffectType.ExploThrust: processExploThrust(); break;
                case EeffectType.DebrisThrust: processDebrisThrust(); break;
                case EeffectType.TurretPreFire: processTurretPreFire(); break;
                case EeffectType.Debris: processDebris(); break;
                case EeffectType.Flash: processFlash(); break;
                case EeffectType.Ring: processRing(); break;
 
            }
        }

        private void processExploThrust()
        {

            // len drops by 5% per call. From 1 it is below 0.1 after 45 calls (0.95^45 ≈ 0.099).
            // The check comes first, so the effect still moves on the call that retires it.
            if (len < 0.1f)
                inUse = false;

            pos.X += vel.X;
            pos.Y += vel.Y ;
            // Velocity keeps 92% per call, so the burst slows quickly.
            vel.X *= 0.92f;
            vel.Y *= 0.92f;
            len *= 0.95f;

        }

        private void processDebrisThrust()
        {
            timer -= game.frameTimeX;
            if (timer < 0.0)
                inUse = false;

            pos.X += vel.X;
            pos.Y += vel.Y;
            vel.X *= 0.992f;
            vel.Y *= 0.992f;

            // Spin rate follows the current sample power, so louder music turns it faster.
            rot +=  game.music.getSamplePower(soundIdx);
        }

        private void processTurretPreFire()
        {
            timer -= game.frameTimeX;
            if (timer < 0.0f)
                inUse = false;

            pos.X += vel.X;
            pos.Y += vel.Y;
        }


        private void processFlash()
        {
            timer -= game.frameTimeX;
            if (timer < 0.0f)
                inUse = false;

            // Grows 3% per call while drawFlash fades it.
            scale *= 1.03f;
        }


        private void processRing()
        {
            // Ages four times faster than the other types. A timer starting at 1 lasts 0.25 of
            // frame time, and the alpha falls from 180 as the scale grows 0.2 per call.
            timer -= game.frameTimeX*4.0f;
            if (timer < 0.0f)
                inUse = false;

            scale += 0.2f;
            rot += 0.05f;
        }


        private void processDebris()
        {
            // On expiry, large debris (scale > 0.2) breaks into a debris piece at 75 times the
            // scale plus 0 to 9 thrust effects. Smaller debris leaves only 0 to 4 thrust effects.
            timer -= game.frameTimeX;
            if (timer < 0.0)
            {
                inUse = false;
                if (scale > 0.2f)
                {
                    game.effectMgr.debris(pos, vel, scale * 75.0f, true);

                    int n = game.rand.Next(10);
                    int i;
                    for (i = 0; i < n; i++)
                        game.effectMgr.thrustDebris(pos, vel);

                }
                else
                {
                    int n = game.rand.Next(5);
                    int i;
                    for (i = 0; i < n; i++)
                        game.effectMgr.thrustDebris(pos, vel);
                }

            }

            pos.X += vel.X;
            pos.Y += vel.Y;

            rot += rotRate;
        }

    }
}

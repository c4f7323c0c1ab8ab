/*
 * Draws a music-reactive backdrop of fifty large textured sprites and 255 stars across a 1280 by
 * 720 screen. reset, which the constructor also runs, scatters both sets at random and picks the
 * texture pair and scaling style from game.music's song number, so game.rand and game.music must
 * be ready before construction. process runs once per frame: it eases a shared drift velocity
 * toward the ship's velocity, grows or shrinks each sprite with music power, and eases the global
 * alpha lastA, which draw applies to every sprite. The backdrop alpha drops to zero whenever no
 * volume pickups are held.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace AudioGame
{
    public class CbackgroundMgr
    {
        const int maxBg = 50;
        const int maxStars = 255;

        Game1 game=null;
        

        /// <summary>
        /// Holds five texture pairs; bgSet is the even index of one pair, and draw uses that slot
        /// and the next one.
        /// </summary>
        Texture2D[] bgSpr = new Texture2D[10];

        /// <summary>
        /// lastA is the alpha that draw uses; newA is the target that process eases it toward.
        /// </summary>
        float lastA;
        float newA;
        int bgSet = 0;

        EbgScaleType scaleType = EbgScaleType.Wobble;

        /// <summary>
        /// Sbg is a value type, since reset writes fields of elements that were never assigned, so
        /// process copies each element out and must store it back.
        /// </summary>
        Sbg[] bg = new Sbg[maxBg];

        Sbg[] star = new Sbg[maxStars];

        /// <summary>
        /// Drift applied to every sprite and, with an offset, to the stars; process eases it toward
        /// the ship's velocity.
        /// </summary>
        Vector2 vel = new Vector2();

        public CbackgroundMgr(Game1 gamePtr)
        {
            game = gamePtr;

            lastA = 5.0f;

            reset();
        }

        public void loadContent(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            bgSpr[0] = content.Load<Texture2D>("smoke");
            bgSpr[1] = content.Load<Texture2D>("smoke2");
            bgSpr[2] = content.Load<Texture2D>("crystal1");
            bgSpr[3] = content.Load<Texture2D>("crystal2");
            bgSpr[4] = content.Load<Texture2D>("sand1");
            bgSpr[5] = content.Load<Texture2D>("sand2");
            bgSpr[6] = content.Load<Texture2D>("star1");
            bgSpr[7] = content.Load<Texture2D>("star2");
            bgSpr[8] = content.Load<Texture2D>("cloud1");
            bgSpr[9] = content.Load<Texture2D>("cloud2");
        }

        public void reset()
        {

            int i;

            //set random spots for the bg
            for (i = 0; i < maxBg; i++)
            {
                bg[i].rot = (float)game.rand.NextDouble() * 7.0f;

                // X spans -500 to 1029 and Y 0 to 719; speed components fall between -1 and 1, and
                // scale between 0 and 2.
                bg[i].pos.X = game.rand.Next(1530) - 500;
                bg[i].pos.Y = game.rand.Next(720);

                bg[i].speed.X = (float)(game.rand.NextDouble() - 0.5) * 2.0f;
                bg[i].speed.Y = (float)(game.rand.NextDouble() - 0.5) * 2.0f;

                bg[i].scale = (float)game.rand.NextDouble()*2.0f;

            }

            //set random spots for the stars
            for (i = 0; i < maxStars; i++)
            {
                star[i].rot = (float)game.rand.NextDouble() * 7.0f;

                star[i].pos.X = game.rand.Next(1280);
                star[i].pos.Y = game.rand.Next(720);

                // Alpha ranges from 0 to 1. The glow's byte alpha a is alpha times 255 and the
                // halo's a2 is a quarter of that; both sprite sizes are also proportional to
                // alpha.
                star[i].alpha = (float)(game.rand.NextDouble() * 0.5) * 2.0f;

                star[i].a = (byte)(star[i].alpha * 255);
                star[i].a2 = (byte)(star[i].a / 4.0f);
                

                star[i].s = star[i].alpha * 0.3f;
                star[i].s1 = star[i].alpha * 0.04f;
          
            }

            // Always an even index from 0 to 8; for example, magic number 7 gives (7 % 5) * 2 = 4,
            // the sand pair.
            bgSet = (game.music.getSongMagicNumber() % 5) * 2;

            // Yields 0, 1 or 2, read through the enum's numeric values; for example, magic number
            // 7 gives (7 / 3) % 3 = 2.
            scaleType = (EbgScaleType)((game.music.getSongMagicNumber() / 3) % 3);
        }

        public void process()
        {
            float scale;

            Vector2 shipVel = game.shipMgr.ship[0].getVel();

            if (game.gameMode == EgameMode.Playing)
            {
                // During a boss, the drift target is pushed upward by 8, and the screen shakes and
                // blurs every frame.
                if (game.shipMgr.bossActive)
                {
                    shipVel.Y -= 8.0f;
                    game.doScreenShake(0.4f);
                    game.doMotionBlur(Vector2.Zero, 1.5f);
                }

                // Closing 1% of the gap per frame makes the background lag behind the ship; while
                // playing, the target is exaggerated two times on X and three times on Y.
                vel.X = MathHelper.Lerp(vel.X, (shipVel.X * 2.0f), 0.01f);
                vel.Y = MathHelper.Lerp(vel.Y, (shipVel.Y * 3.0f), 0.01f);
            }
            else
            {
                vel.X = MathHelper.Lerp(vel.X, shipVel.X, 0.01f);
                vel.Y = MathHelper.Lerp(vel.Y, shipVel.Y, 0.01f);
            }

            // Sprite self-motion grows with the wave: wave 4 moves at 0.4 of full speed, and wave
            // 10 onward at full speed.
            scale = game.gameMgr.waveNum * 0.1f;
            scale = Math.Min(1.0f, scale);

            if (game.gameMgr.waveNum < 2 && game.gameMode == EgameMode.Playing)
            {
                 newA = 5.0f;
            }
            else
            {
                // Larger change in frequency band 100 raises the target; the byte cast drops the
                // fraction.
                newA = (byte)(40.0f + (game.music.getFreqPowerDelta(100) * 35.0f));
            }

            // Snaps both values to zero so the backdrop vanishes at once instead of fading out.
            if (game.multiplierMgr.getNumVolPickups() == 0)
            {
                newA = 0.0f;
                lastA = 0.0f;
            }

            // Large gaps close slowly at 0.2% per frame and small ones at 20%; from lastA 5 toward
            // 40, the first step reaches only 5.07.
            if (Math.Abs(newA - lastA) > 2.0f)
            {
                lastA += ((newA - lastA) * 0.002f);
            }
            else
            {
                lastA += ((newA - lastA) * 0.2f);
            }
            

            int i;

            for (i = 0; i < maxBg; i++)
            {
                Sbg b = bg[i];

                b.pos.X += b.speed.X * scale;
                b.pos.Y += b.speed.Y * scale;

                b.pos.X -= vel.X;
                b.pos.Y -= vel.Y;

                // In Wobble, even sprites shrink with sample power while odd ones grow with
                // frequency power; the other two styles move every sprite in one direction.
                switch (scaleType)
                {
                    case EbgScaleType.Wobble:
                        if ((i % 2) == 0)
                        {
                            b.scale -= 0.001f + Math.Abs(game.music.getSamplePower(i)) * 0.005f;
                        }
                        else
                        {
                            b.scale += 0.001f + Math.Abs(game.music.getFreqPower(i)) * 0.005f;
                        }
                        break;
                    case EbgScaleType.In:
                        b.scale -= 0.001f + Math.Abs(game.music.getSamplePower(i)) * 0.005f;
                        break;
                    case EbgScaleType.Out:
                        b.scale += 0.001f + Math.Abs(game.music.getFreqPower(i)) * 0.005f;
                        break;
                    default :
                        game.error("ScaleType");
                        break;
                }
                
                // Scale wraps between 0.1 and 2, so each sprite cycles endlessly through its size
                // range.
                if(b.scale > 2.0f){
                    b.scale = 0.1f;
                }

                if (b.scale < 0.1f)
                {
                    b.scale = 2.0f;
                }

                b.alpha = 1.0f;

                // Alpha is 1 for scales from 0.6 to 1.5 and ramps to 0 at both ends (scale 1.75
                // gives 0.5, and so does 0.35), so the size wrap happens while the sprite is
                // invisible.
                if (b.scale > 1.5)
                {
                    b.alpha = 1.0f - ((b.scale - 1.5f) * 2.0f);
                }

                if (b.scale < 0.6)
                {
                    b.alpha = (b.scale - 0.1f) * 2.0f;
                }
                

                if ((i % 2) == 0)
                {
                    b.rot -= 0.002f;
                }
                else
                {
                    b.rot += 0.002f;

                }

                // The 256-pixel margin lets large sprites leave the screen fully before they
                // reappear on the opposite side.
                if(b.pos.Y > 720 + 256){
                    b.pos.Y = -256;
                }

                if(b.pos.Y < -256){
                    b.pos.Y = 720 + 255;
                }

                if(b.pos.X > 1280 + 256){
                    b.pos.X = -256;
                }

                if(b.pos.X < -256){
                    b.pos.X = 1280 + 255;
                }

                bg[i] = b;
            }

            
            //move and process the stars
            float colour;

            // starVel is a copy, so the -0.5 bias pushes every star downward without changing vel.
            Vector2 starVel = vel;
            starVel.Y -= 0.5f;//move stars better

            for (i = 0; i < maxStars; i++)
            {
                // The parallax factor runs from 0.01 for star 0 to about 0.86 for star 254, so
                // higher-index stars move more and seem nearer.
                colour = 0.01f + ((float)i / 300.0f);

                star[i].pos.X -= starVel.X * colour;
                star[i].pos.Y -= starVel.Y * colour;

                if (star[i].pos.Y > 720)
                {
                    star[i].pos.Y = 0;
                }

                if (star[i].pos.X > 1280)
                {
                    star[i].pos.X = 0;
                }

                if (star[i].pos.X < 0)
                {
                    star[i].pos.X = 1280;
                }

                if (star[i].pos.Y < 0)
                {
                    star[i].pos.Y = 720;
                }
            }
        }

        public void draw()
        {
            Microsoft.Xna.Framework.Color color;

            for (int i = 0; i < maxBg; i++)
            {
                // The index mod 4 chooses between sample and frequency colours and between palette
                // variants 0 and 1.
                switch (i % 4)
	            {
                    case 1:
                        color = game.music.getSamplePowerColor(i*4, 1);
                        break;

                    case 2:
                        color = game.music.getFreqPowerColor(i*4, 0);
                        break;

                    case 3:
                        color = game.music.getFreqPowerColor(i*4, 1);
                        break;

                    default:
                        color = game.music.getSamplePowerColor(i*4, 0);
                    break;
	            }

                // Alpha starts from lastA, gets a 20% boost outside play and pause, and is then
                // scaled by the sprite's own fade.
                color.A = (byte)(lastA);

                if (game.gameMode != EgameMode.Playing && game.gameMode != EgameMode.Paused)
                {
                    color.A = (byte)(float)((float)(color.A) * 1.2f);
                }

                color.A = (byte)((float)(color.A) * bg[i].alpha);

                // The first 25 sprites use the pair's first texture and the other 25 use its
                // second.
                if (i < 25)
                {
                    game.spriteDraw(bgSpr[bgSet], bg[i].pos, color, bg[i].rot, bg[i].scale, false, false, 0, Esprite.numTypes);
                }
                else
                {
                    game.spriteDraw(bgSpr[bgSet + 1], bg[i].pos, color, bg[i].rot, bg[i].scale, false, false, 0, Esprite.numTypes);
                }

            }

            drawStars();
        }

        private void drawStars()
        {
            Microsoft.Xna.Framework.Color color;


            for (int i = 0; i < maxStars; i++)
            {
                // Each star is drawn twice: first a music-tinted photon sprite at quarter alpha
                // and the larger size, then a small white glow at full alpha.
                color = game.music.getFreqPowerColor(0, 0);

                color.A = star[i].a2;

                game.spriteDraw(game.sprSheetTex, star[i].pos, color, 0.0f, star[i].s, false, false, 30, Esprite.photon3);

                color = game.colWhite;

                color.A = star[i].a;

                game.spriteDraw(game.sprSheetTex, star[i].pos, color, 0.0f, star[i].s1, false, false, 70, Esprite.glow);

            }
        }

        public void setBlack()
        {
            // Zeroes both alpha values at once; the next process call starts easing back toward
            // its newly computed target.
            newA = 0.0f;
            lastA = 0.0f;
        }
    }
}

/*
 * Models one pooled projectile whose speed, lifetime colour and size react to the music. fire
 * claims the slot by setting inUse and starts the projectile from a position and angle. process
 * then moves, expires and collision-tests it each frame, and draw renders it by type. draw also
 * sets currentPower, which the next process call passes to the ship collision check. Ten random
 * values per shot pick the audio bands that drive the blob's extra sprites.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AudioGame
{
    //it appears from profiling I've done that sending in a new random number array to the draw function is much slower then
    //storing it in the missile itself... which makes sense as it's local stack memory allocs... might be doing more harm then good..
    //but it is funny looking...

    public class Cmissile
    {

        private Game1 game;

        /// <summary>
        /// Slot flag: true from fire until the missile leaves the screen or hits something in
        /// process.
        /// </summary>
        public Boolean inUse;
        private EMissleType type;
        private Vector2 pos;
        /// <summary>
        /// Per-frame displacement, already scaled by frameComp and rotated to the firing angle.
        /// </summary>
        public Vector2 vel; //velocity for aitext
        private Single rot;
        private Single age;
        /// <summary>
        /// Damage handed to checkCollisions: 10 normally and 1000 for both super bomb types. It is
        /// assigned in draw, so process uses the value from the latest draw.
        /// </summary>
        private float currentPower;
        private Color col;
        /// <summary>
        /// Size factor recomputed on every draw from the missile's audio band.
        /// </summary>
        private float s;
        /// <summary>
        /// Random band index 0..254, fixed per shot, so each missile tracks its own part of the
        /// spectrum.
        /// </summary>
        private int soundBand;

        private int firedFromId;

        public Boolean getInUse()
        {
            return inUse;
        }

        public EMissleType getType()
        {
            return type;
        }

        /// <summary>
        /// Per-shot random values 0..254, filled in fire; AIBlob drawing uses the first five.
        /// </summary>
        private Int32[] rand = new Int32[10];

        public Cmissile(Game1 gamePtr)
        {
            game = gamePtr;
        }

        /// <summary>
        /// The start velocity is (0,1) times the type's speed, rotated by Mang about the Z axis.
        /// Mang 0 fires straight down the screen; a Laser moves 8×frameComp px per frame.
        /// </summary>
        public void fire(EMissleType Mtype, Vector2 Mpos, Single Mang, int firedFrom)
        {
            Quaternion vecRot;

            inUse = true;
            age = 0.0f;
            type = Mtype;
            pos = Mpos;
            soundBand = game.rand.Next(255);
            firedFromId = firedFrom;

            vel = Vector2.Zero;
            vel.Y = 1;
            vel *= getSpeed(type);
            rot = Mang;
            vecRot = Quaternion.CreateFromYawPitchRoll(0, 0, Mang);
            vel = Vector2.Transform(vel, vecRot);

            for (Int32 x = 0; x < 10; x++)
            {
                rand[x] = game.rand.Next(255);
            }

        }

        /// <summary>
        /// Speeds are in pixels per frame, scaled by frameComp. An unknown type reports an error
        /// and gets speed 0.
        /// </summary>
        private float getSpeed(EMissleType Mtype)
        {
            switch (Mtype)
            {
                case EMissleType.Laser:
                    return 8 * game.frameComp;
                case EMissleType.Missile:
                    return 5 * game.frameComp;
                case EMissleType.AIBlob:
                    return 4 * game.frameComp;
                case EMissleType.Flare:
                    return 4 * game.frameComp;
                case EMissleType.SuperBomb:
                    return 6 * game.frameComp;
                case EMissleType.SuperBomb2:
                    return 6 * game.frameComp;
                case EMissleType.BossTurretFire:
                    return 25 * game.frameComp;
                default:
                    game.error("Unknown missile type");
                    return 0;
            }
        }

        private float getMaxAge(EMissleType Mtype)
        {
            switch (Mtype)
            {
                case EMissleType.Laser:
                    return 3;
                case EMissleType.Missile:
                    return 2;
                case EMissleType.AIBlob:
                    return 8;
                case EMissleType.Flare:
                    return 1;
                case EMissleType.SuperBomb:
                    return 5;
                case EMissleType.SuperBomb2:
                    return 5;
                case EMissleType.BossTurretFire:
                    return 2;
                default:
                    game.error("Unknown missile type");
                    return 0;
            }
        }

        /// <summary>
        /// Moves by vel once per call. A Missile speeds up by 2% per call, compounding to about
        /// ×1.22 after 10 calls.
        /// </summary>
        public void process(Int32 count)
        {
            pos.X += vel.X;
            pos.Y += vel.Y;
            age += game.frameTimeX;

            if (type == EMissleType.Missile)
            {
                vel.X *= 1.02f;
                vel.Y *= 1.02f;
            }
            // Off-screen checks start only after 0.3 s, so a shot fired from just outside the
            // 1280×720 area is not freed at once.
            if (age > .3f)
            {
                if (pos.X < 0)
                    inUse = false;
                if (pos.Y < 0)
                    inUse = false;
                if (pos.X > 1280)
                    inUse = false;
                if (pos.Y > 720)
                    inUse = false;
            }


            // A hit frees the slot, whatever the missile's age.
            if (game.shipMgr.checkCollisions(pos, firedFromId,currentPower, type) == true)
            {
                inUse = false;
            }
        }

        /// <summary>
        /// Picks a size and colour from the music and draws by type. AIBlob returns early with its
        /// own look. BossTurretFire and all other types share a two-layer draw: a coloured outer
        /// sprite plus a white core.
        /// </summary>
        public void draw(Int32 count)
        {
            col = game.colWhite;
            col.A = 150;
            if (type == EMissleType.Laser || type == EMissleType.SuperBomb || type == EMissleType.SuperBomb2)
            {
                s = game.music.getSamplePower(soundBand);
            }
            else
            {
                s = game.music.getFreqPowerExp(soundBand, 2);
            }

            // Super bombs ignore the band and flicker randomly in 0..0.5.
            if ((type == EMissleType.SuperBomb2)||(type == EMissleType.SuperBomb))
            {
                s = (float)(game.rand.NextDouble() * .5);
            }

            // The size is tripled, then clamped to 0.1..1.5, with a 0.5 floor for AIBlob. For
            // example, a power of 0.2 gives s 0.6.
            s *= 3;

            if (s < .1f)
            {
                s = .1f;
            }
            if (s > 1.5f)
            {
                s = 1.5f;
            }
            if ((type == EMissleType.AIBlob) && (s < .5f))
            {
                s = .5f;
            }

            currentPower = 1 * 10;
            if ((type == EMissleType.SuperBomb)||(type == EMissleType.SuperBomb2))
            {
                currentPower = 100 * 10;
            }

            if (type == EMissleType.Laser)
            {
                col = game.music.getFreqPowerColor(soundBand, 0);
            }
            else
            {
                if (type == EMissleType.AIBlob)
                {
                    col = game.music.getFreqPowerColor(soundBand, 1);
                }
                else
                {
                    if (type == EMissleType.BossTurretFire)
                    {
                        if (count % 3 == 0)
                        {
                            col = game.music.getSamplePowerColor(soundBand, 0);
                        }
                        else
                        {
                            col = game.music.getSamplePowerColor(soundBand, 1);
                        }
                    }
                    else
                    {
                        col = game.music.getSamplePowerColor(soundBand, 1);
                    }
                }
            }

            // Super bomb alpha is 220 - 50s after s is raised 10%; at the largest s (1.65) that is
            // about 137. About one frame in eight, debris is thrown opposite the direction of
            // travel.
            if ((type == EMissleType.SuperBomb)||(type == EMissleType.SuperBomb2))
            {
                s *= 1.1f;
                col.A = (byte)((float)220 - (s * 50));
                if (game.rand.Next(8) == 0)
                {
                    Vector2 velo = vel;
                    velo.X = -velo.X;
                    velo.Y = -velo.Y;
                    game.effectMgr.thrustDebris(pos, velo);
                }
            }

            if ((type == EMissleType.Laser)||(type == EMissleType.Missile))
            {
                // Louder lasers and missiles fade: s 1.5 gives alpha 50, and s 0.1 gives 190.
                col.A = (byte)((float)200 - (s *100));
            }

            if (type == EMissleType.AIBlob)
            {
                // The blob spins 0.2 rad per draw. For its first 0.3 s it starts at scale 6 and
                // shrinks to 1 by age 0.25, with alpha fixed at 170 while it is larger than 1.
                rot += .2f;
                //blob
                s = 1;
                if (age < .3f)
                {
                    s *= (.3f - age) * 20;
                }
                col = game.music.getFreqPowerColor(soundBand, 1);

                if (s > 1)
                {
                    col.A = (byte)(170);
                }
                game.spriteDraw(game.sprSheetTex, pos, col, rot, s * 1.2f, false, true, 40, Esprite.photon3);

                col = game.colWhite;

                if (s > 1)
                {
                    col.A = (byte)(170);
                }

                game.spriteDraw(game.sprSheetTex, pos, col, rot * 1.5f, s * .75f, false, true, 40, Esprite.photon3);
                Esprite tempSprite = Esprite.flare;

                // Five flares ring the blob, each fed by one stored random band. temprot is
                // rand/500 (0..0.508) and sets the spin rate; odd-indexed flares spin the other
                // way. Each flare's size follows its band's sample power.
                for (Int32 x = 0; x < 5; x++)
                {
                    float temprot = ((float)rand[x] / 500);
                    float m = .6f + temprot;
                    if (x % 2 == 1)
                    {
                        m *= -1;
                    }
                    s = .5f + game.music.getSamplePower(rand[x]) * 7 + temprot;
                    col = game.music.getFreqPowerColor(rand[x], 1);
                    col.A = (byte)(160);
                    game.spriteDraw(game.sprSheetTex, pos, col, rot * m, (s + temprot) * .7f, false, false, 50, tempSprite);
                }
                // The return skips the shared draw path below.
                return;
            }
                        

            if (type == EMissleType.BossTurretFire)
            {
                col.A = (byte)(col.A - 50);
                if (game.multiplierMgr.isBeatHazard)
                {
                    // In beat-hazard mode the seventh spriteDraw argument is true only on every
                    // sixth count; otherwise it is always true.
                    game.spriteDraw(game.sprSheetTex, pos, col, rot, s * 1f, false, (count % 6 == 0), 25, game.missileMgr.spriteType[(int)type]);
                }
                else
                {
                    game.spriteDraw(game.sprSheetTex, pos, col, rot, s * 1f, false, true, 25, game.missileMgr.spriteType[(int)type]);
                }
                col = game.colWhite;
                //2white for hottness
                col.A = (byte)170;
                game.spriteDraw(game.sprSheetTex, pos, col, rot, s * .5f, false, false, 0, game.missileMgr.spriteType[(int)type]);

                //smokey trail..
                if (count % 5 == 0)
                {
                    game.rand.NextDouble();
                    game.vecTmp.X = (float)game.rand.NextDouble() - .5f;
                    game.vecTmp.Y = (float)game.rand.NextDouble() - .5f;
                    game.effectMgr.thrustDebris(pos, game.vecTmp);
                }

            }
            else
            {
                // The divisor sets how often the seventh spriteDraw argument is true: every 20th
                // count in co-op, every 14th in beat-hazard mode, otherwise every 10th.
                int trailSpeed = 20;
                if (game.coopMode)
                {
                    trailSpeed = 20;
                }
                else if (game.multiplierMgr.isBeatHazard)
                {
                    trailSpeed = 14; 
                }
                else
                {
                    trailSpeed = 10;
                }
                col.A = (byte)60;
                if (game.multiplierMgr.isBeatHazard)
                {
                    game.spriteDraw(game.sprSheetTex, pos, col, rot, s * (1.5f), false, (count % trailSpeed == 0), 12, game.missileMgr.spriteType[(int)type]);
                }
                else
                {
                    game.spriteDraw(game.sprSheetTex, pos, col, rot, s * (1.5f), false, (count % trailSpeed == 0), 10, game.missileMgr.spriteType[(int)type]);
                }
                col = game.colWhite;
                //2white for hottness
                col.A = (byte)150;
                // A fixed 0.2-scale white core is drawn over the faint, music-sized outer sprite.
                game.spriteDraw(game.sprSheetTex, pos, col, rot, .2f, false, false, 0, game.missileMgr.spriteType[(int)type]);
            }
        }

        //for the background BlalkHole
        public void drawBlob()
        {
            // Draws only a small dark photon sprite at the missile's position, using the current
            // rotation.
            col = game.colBlack;
            col.A = (byte)200;
            game.spriteDraw(game.sprSheetTex, pos, col, rot, .3f, false, false, 50, Esprite.photon3);
        }
    }
}

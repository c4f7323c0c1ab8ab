/*
 * Manages a fixed pool of 4000 particle effects. The constructor allocates every Ceffect once.
 * Each spawn method (thrust explosions, thrust debris, turret pre-fire, hit flashes, rings and
 * debris bursts) advances a shared ring cursor and reinitialises the slot it lands on. Once more
 * than 4000 effects are alive, the oldest slot is overwritten instead of the spawn failing. Each
 * frame, process() works out blurMod, sheds thruster effects and blur when the game reports it is
 * running slowly, then updates every live effect. draw() is meant to be called once per blend
 * pass, with debris split from everything else.
 */
namespace AudioGame
{    
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;


    public class CeffectMgr
    {
        // Can store up to 4000 effects
        const int NumEffects = 4000;

        Game1           game;
        /// <summary>
        /// Ring cursor of the last slot written. It starts at 0 and is pre-incremented, so the
        /// first spawn uses slot 1.
        /// </summary>
        int             effectIdx;        
        Ceffect[]    effect         = new Ceffect[NumEffects];        

        public int        blurMod;
        public int thurstCount;

        /// <summary>
        /// Scratch vector and rotation shared by the spawn methods so no call allocates. Their
        /// values only matter within a single call.
        /// </summary>
        Vector2         v = new Vector2();
        Quaternion      Qrot;  
        

        // Constructor
        public CeffectMgr(Game1 gamePtr)
        {                             
            game = gamePtr;
            // Clear array of effects
            for( int i=0; i<NumEffects; i++)
            {
                // Every slot is created up front, so spawns never allocate and process and draw
                // can walk the whole array without null checks.
                effect[i] = new Ceffect(game);
                effect[i].inUse = false;
            }
        }


        // Load Data from HD
        public void loadContent(ContentManager content)
        {            
        }

        public void process()
        {
            int MaxThruster;
            
            // Fewer collected volume and power pickups give a larger value. With n pickups in
            // total, the result is 10 - n, plus 2 if that is still positive, plus 4. For example,
            // n = 3 gives 7, then 9, then 13; n = 10 gives 4; and n = 12 gives 2.
            blurMod = game.multiplierMgr.getNumVolPickups() + game.multiplierMgr.getNumPowPickups();
            blurMod = 10 - blurMod;
            if(blurMod > 0)
            {
                blurMod += 2;
            }
            blurMod += 4;

            // If running slowly, remove thruster effects to save time
            if(game.isRunningSlowly)
            {
                int numThrust = 0;
                // Coop allows up to 10 thruster removals per slow frame, but outside the Playing
                // mode the limit falls back to 2 even in coop.
                MaxThruster = 2;
                if(game.coopMode)
                {
                    MaxThruster = 10;
                }
                if(game.gameMode != EgameMode.Playing)
                {
                    MaxThruster = 2;
                }

                // Walks slots from index 0, not from the cursor, turning off blur on each live
                // effect it passes and freeing thruster effects. The count is checked after each
                // live effect, so the loop stops once MaxThruster + 1 have been freed (3 normally,
                // 11 in coop play). Slots past that point keep their blur.
                foreach (Ceffect eff in effect)
                {
                    if( eff.inUse)
                    {
                        if( eff.isBlur)
                        {
                            eff.isBlur = false;
                        }
                    
                        if (eff.effectType == EeffectType.ExploThrust ||
                            eff.effectType == EeffectType.DebrisThrust)
                        {
                            eff.inUse = false;
                            numThrust++;
                        }

                        if (numThrust > MaxThruster)
                        {
                            break;
                        }
                    }
                }
            }

            // Update/animate effects
            foreach (Ceffect eff in effect)            
            {                
                // Freed slots are skipped but stay in the array for the spawn methods to reuse.
                if( eff.inUse)
                {                    
                    eff.process();
                }
            }
        }


        // Draw Effects
        public void draw(bool additive)
        {                                                   
            // Go though all effects
            foreach (Ceffect eff in effect)            
            {                
                if( eff.inUse)
                {                    
                    // Find debris
                    if (additive)
                    {
                        // The additive pass draws every live effect except the two debris kinds,
                        // and the other pass draws only those. Calling draw once with each flag
                        // therefore draws each live effect exactly once.
                        if (eff.effectType != EeffectType.Debris &&
                            eff.effectType != EeffectType.DebrisThrust)
                        {
                            eff.draw();
                        }
                    }
                    else
                    {                                                    
                        if (eff.effectType == EeffectType.Debris ||
                            eff.effectType == EeffectType.DebrisThrust)
                        {
                            eff.draw();
                        }
                    }
                }
            }
        }

        // One pixel enginge thrust explosion
		public void thrustExplo(Vector2 pos, float rot)
		{
            // In coop, a third of these spawns are dropped (Next(3) returns 1 one time in three),
            // thinning the particle count.
            if (game.coopMode && game.rand.Next(3) == 1)
            {
                return;
            }

            // Advances the ring cursor and takes that slot whether or not it is still live,
            // overwriting it.
            effectIdx = (effectIdx + 1) % NumEffects;
            int i = effectIdx;

			// Create an effect
			effect[i].inUse = true;

            // Set basic variables
            effect[i].pos               = pos;
            effect[i].rot               = rot;
            // Lifetime between 0.5 and 1.0.
            effect[i].timer             = 0.5f + (float)game.rand.NextDouble() * 0.5f;
            effect[i].soundIdx          = game.rand.Next(255);
            effect[i].effectType        = EeffectType.ExploThrust;

            // Work out velocity needed to make effect
            v.X = 0;

            // Speed is a squared random value: r in [0,1) times 5.5, squared, gives 0 to about
            // 30.25. For example, r = 0.5 gives 2.75, then 7.5625. Squaring pushes most particles
            // toward slow speeds, and the result is then scaled by frameComp.
            v.Y = (float)game.rand.NextDouble();
            v.Y *= 5.5f;
            v.Y *= v.Y;
            v.Y *= game.frameComp;

            float len = v.Y;

            // A roll-only quaternion rotates the (0, speed) vector about the Z axis by rot
            // radians, so the particle travels along the given heading.
            Qrot = Quaternion.CreateFromYawPitchRoll(0, 0, rot);
            effect[i].vel = Vector2.Transform(v, Qrot);
            // Keeps the speed magnitude alongside the rotated velocity.
            effect[i].len = len;

            // About one in ten gets blur.
            if (game.rand.Next(10) == 1)
            {
                effect[i].isBlur = true;
            }
            else
            {
                effect[i].isBlur = false;
            }
		}


        // Thrust debris
        public void thrustDebris(Vector2 pos, Vector2 vel)
        {
            // Same coop thinning as thrustExplo.
            if (game.coopMode && game.rand.Next(3) == 1)
            {
                return;
            }

            effectIdx = (effectIdx + 1) % NumEffects;
            int i = effectIdx;

            // Create an effect
            effect[i].inUse = true;

            // Set basic variables
            effect[i].pos       = pos;
            effect[i].rot       = 0;
            // Lifetime 0 to 1.
            effect[i].timer     = (float)game.rand.NextDouble() * 1.0f;
            effect[i].soundIdx  = (int)game.rand.Next(255);
            effect[i].effectType = EeffectType.DebrisThrust;

            // Add noise and scale vel
            vel.X += (float)game.rand.NextDouble() * 2.0f - 1.0f;
            vel.Y += (float)game.rand.NextDouble() * 2.0f - 1.0f;

            // Store velocity
            effect[i].vel = vel * game.frameComp;
            
            if (game.rand.Next(10) == 1)
            {
                effect[i].isBlur = true;
            }
            else
            {
                effect[i].isBlur = false;
            }
        }

        // Turret pre-fire effect
        public void turretPreFire(Vector2 pos, float rot)
        {                                  
            effectIdx = (effectIdx + 1) % NumEffects;
            int i = effectIdx;

            // Create an effect
            effect[i].inUse = true;

            // Set basic variables
            effect[i].pos               = pos;
            effect[i].rot               = rot;
            // Fixed lifetime of 5 and speed 15 × frameComp along rot. Fields not set here, such as
            // scale and isBlur, keep whatever the slot's previous effect left.
            effect[i].timer             = 5.0f;
            effect[i].soundIdx          = game.rand.Next(255);
            effect[i].effectType        = EeffectType.TurretPreFire;

            // Work out velocity needed to make effect
            v.X = 0;

            v.Y = 15 * game.frameComp;

            Qrot                = Quaternion.CreateFromYawPitchRoll(0,0,rot);
            effect[i].vel       = Vector2.Transform(v, Qrot);
        }

        // Flash graphic on ships when hit
        public void flash(Vector2 pos)
        {                                  
            effectIdx = (effectIdx + 1) % NumEffects;
            int i = effectIdx;

            // Create an effect
            effect[i].inUse = true;

            // Set basic variables
            effect[i].pos               = pos;
            effect[i].rot               = 0;
            effect[i].timer             = 1;
            effect[i].soundIdx          = game.rand.Next(255);
            effect[i].effectType        = EeffectType.Flash;
            // Stationary effect with a lifetime of 1, starting at full scale.
            effect[i].vel               = Vector2.Zero;
            effect[i].scale             = 1;
        }

        // Ring effect
        public void ring(Vector2 pos)
        {                                  
            effectIdx = (effectIdx + 1) % NumEffects;
            int i = effectIdx;

            // Create an effect
            effect[i].inUse = true;

            // Set basic variables
            effect[i].pos               = pos;
            effect[i].rot               = 0;
            effect[i].timer             = 1;
            effect[i].soundIdx          = game.rand.Next(255);
            effect[i].effectType        = EeffectType.Ring;
            effect[i].vel               = Vector2.Zero;
            // Stationary like flash, but starting at scale 0.
            effect[i].scale             = 0;
        }



        // One pixel debris
		public void debris(Vector2 pos, Vector2 vel, float size, bool lowSpread)
		{
            int i,j;

            // This local hides the shared field v, so the positions built here do not disturb
            // launchDebris, which writes the field.
            Vector2 v = Vector2.Zero;

            // Upper bound on each particle's extra size factor; size 90 gives up to 1.
            float bScale = size / 90.0f;

            // vel is scaled by frameComp in launchDebris.

            i = 2 + (int)(size / 6);

            // Particle count is 2 plus one per 6 units of size, capped at 5 in coop and 10
            // otherwise. For example, size 30 gives 2 + 5 = 7, which is cut to 5 in coop.
            if (game.coopMode)
            {
                if (i > 5)
                {
                    i = 5;
                }
            }
            else
            {                    
                if (i > 10)
                {
                    i = 10;
                }
            }
            
            for( j=0; j<i; j++)
            {
                // Each particle starts at a random point inside a size × size square centred on
                // pos and gets its own random share of bScale.
                v.X = pos.X + (float)(game.rand.NextDouble() * size) - (size * 0.5f);
                v.Y = pos.Y + (float)(game.rand.NextDouble() * size) - (size * 0.5f);

                launchDebris(v, vel, (float)game.rand.NextDouble() * bScale, lowSpread);
            }
		}

        void launchDebris(Vector2 pos, Vector2 vel, float bScale, bool lowSpread)
        {
            // The inherited velocity is frame-compensated once here; the random scatter added
            // below is not scaled.
            vel.X *= game.frameComp;
            vel.Y *= game.frameComp;

            effectIdx = (effectIdx + 1) % NumEffects;
            int i = effectIdx;

            // Create an effect
            effect[i].inUse = true;

            // Set basic variables
            effect[i].pos = pos;
            // Random initial angle up to 6 radians and a spin rate between -0.25 and 0.25.
            effect[i].rot = (float)game.rand.NextDouble() * 6.0f;
            effect[i].rotRate = ((float)game.rand.NextDouble() * 1.0f) - 0.5f;
            effect[i].rotRate *= 0.5f;
            effect[i].timer = (float)game.rand.NextDouble() * 2.0f;
            effect[i].soundIdx = game.rand.Next(255);
            effect[i].effectType = EeffectType.Debris;
            // Picks one of 8 sprite variants.
            effect[i].spriteOffest = game.rand.Next(8);
            
            // Scale is 0.05 plus up to bScale, stretched by up to 10%, then floored at 0.12. For
            // example, bScale 0.5 with r 0.3 gives 0.2 before the stretch, while a bScale near 0
            // always ends at 0.12.
            effect[i].scale = 0.05f + (float)(game.rand.NextDouble() * bScale);
            effect[i].scale *= 1.0f + ((float)game.rand.NextDouble() * 0.1f);
            
            if (effect[i].scale < 0.12f)
            {
                effect[i].scale = 0.12f;
            }

            // Grey level from 75 to 149.
            effect[i].grey      = (byte)(75 + game.rand.Next(75));

            // Work out velocity needed to make effect
            v = vel;

            // The inherited velocity is multiplied by 0.1 to 1.2, raised further for larger
            // pieces. With bScale 0.5 and r 0.5, the factor is (0.1 + 0.55) × 1.5 = 0.975.
            float vl = 0.1f + (float)(game.rand.NextDouble() * 1.1f);
            vl *= 1.0f + bScale;

            v.X *= vl;
            v.Y *= vl;

            float nn;
            // Scatter width: each axis gets a random offset of ±0.5 with lowSpread and ±2.5
            // without.
            if (lowSpread)
            {
                nn = 1;
            }
            else
            {
                nn = 5;
            }

            vl = (float)(game.rand.NextDouble() -0.5) * nn;
            v.X += vl;

            vl = (float)(game.rand.NextDouble() - 0.5) * nn;
            v.Y += vl;

            effect[i].vel = v;
        }
    }
}

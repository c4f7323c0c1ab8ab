/*
 * Models one ship, player or AI, as a tree of up to ten parts in a fixed array: slot 0 is the
 * body, and each part links to child wings and turrets by slot index, with -1 meaning no link.
 * createShip resets the array and a per-type builder fills it through addElement. After that,
 * process runs each frame and branches to player input handling or AI steering and firing, and
 * bosses use a timed attack mode machine. draw walks the part tree recursively and stores each
 * part's screen position in drawPos, which firing and checkCollisions read back, so shots and hit
 * tests use positions from the latest draw. Damage builds up per part until it reaches 100, which
 * kills the ship or, on a boss, removes the part that was hit.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AudioGame
{
    /// <summary>
    /// Instances are made once per slot id and reused, with inUse marking a live ship. createShip
    /// does not reset vel, rotRate, flash or invincibleTimer, so the per-type builders set the ones
    /// their type needs.
    /// </summary>
    public class Cship
    {
        /// <summary>
        /// Capacity of the part array. processFiring also uses it as the cap on AI missiles in
        /// flight for non-Easy difficulties.
        /// </summary>
        private const int MaxElementsInst = 10;
        /// <summary>
        /// All slots are allocated once in the constructor and reused; inUse marks which slots
        /// belong to the current ship.
        /// </summary>
        private CshipElementInst[] elementInst = new CshipElementInst[MaxElementsInst];
        
        /// <summary>
        /// Shared game object through which every manager, pad state, timing value and the other
        /// ships are reached.
        /// </summary>
        Game1 game;
        
        /// <summary>
        /// Slot index of this ship. For human ships it also selects the gamepad in padState and
        /// oldPadState, and it is passed as the firing id to missile calls.
        /// </summary>
        int id;                         
        public EshipType shipType;      
        public bool inUse;              
        public bool isHuman;            
        public bool isDying;            
        public bool isMiniBoss;
        /// <summary>
        /// Only honoured when coopMode is set; otherwise the target is ship 0.
        /// </summary>
        public bool aimAtPlayer1;       // if true instead of looking at player 0, it looks at player 1, for coop mode
        
        // behaviours
        bool behFacePlayer;             // look at player
        bool behUseAimPos;              // use aimPos so that ships don't all go in a straight line
        /// <summary>
        /// Only read while behUseAimPos is set, and overwritten every frame for BullDog ships.
        /// </summary>
        Vector2 behAimPos;              // point to head towards for aimed movement
        bool behWrapPos;                // if off side of screen wrap position
        /// <summary>
        /// Set only for the two boss missile types. Each frame their velocity is re-pointed along
        /// rot, so turning rot is how they steer.
        /// </summary>
        bool behFlyDownRot;             // move along path direction dependant on rot
        
        // Miniboss
        private enum EbossMode{Entrance, Waiting, TurretPreFire, TurretFire, MissileFire, RadialMissileFire, SweepBlobFire}
        /// <summary>
        /// Current step of the boss attack cycle run by processMiniBossFiring; the boss builders
        /// start it at Entrance.
        /// </summary>
        EbossMode bossMode;
        /// <summary>
        /// Time spent in the current bossMode, reset to zero on each mode change. On Insane it runs
        /// faster than real time.
        /// </summary>
        float bossModeTimer;
        /// <summary>
        /// Accumulator for the gap between shots inside MissileFire and SweepBlobFire, advanced by
        /// plain frame time.
        /// </summary>
        float bossMissileTimer;
        /// <summary>
        /// Index into gameMgr.bossTurret for the turret kind whose attack runs next. It cycles mod
        /// 2 for the mini boss and mod 3 for the super boss.
        /// </summary>
        int bossTurretNum;
        /// <summary>
        /// Latch that lets RadialMissileFire launch only one salvo each time the mode is entered.
        /// </summary>
        bool bossFiredSalvo;
        /// <summary>
        /// Heading of the next mini boss sweep volley, moved on after each volley.
        /// </summary>
        float bossFireAng;
        
        // methods
        float rot;                      
        /// <summary>
        /// Spin in radians per frame. It is applied when the ship is not facing a player, and on
        /// human ships it decays by 15 percent each frame.
        /// </summary>
        float rotRate;                  
        /// <summary>
        /// Float world position. Spawn calls made from it truncate the value to int.
        /// </summary>
        Vector2 pos;                     
        /// <summary>
        /// Added to pos once per frame. Where the code computes it, it is already scaled by
        /// frameComp.
        /// </summary>
        Vector2 vel;                     
        
        /// <summary>
        /// Multiplier for every part offset and sprite size of this ship. addElement folds the
        /// scale in effect at call time into that part's screenSize.
        /// </summary>
        float scale;                    
        /// <summary>
        /// Spin angle of the flare sprite drawn inside BossMissile2, grown by 0.5 on each draw.
        /// </summary>
        float spitAng;                  
        float deathThreshold;           
        /// <summary>
        /// Time into a human ship's death sequence. Zero marks the first dying frame, which
        /// triggers the one-off death effects.
        /// </summary>
        float deathTimer;               
        /// <summary>
        /// Seconds of protection left. It counts down in draw rather than process, and while it is
        /// positive killShip ignores a human ship.
        /// </summary>
        public float invincibleTimer;          
        /// <summary>
        /// Blink phase for the protected player ship: reloaded to 0.1 when it goes negative, and
        /// the ship is hidden while it is below 0.05.
        /// </summary>
        float flash;                    
        /// <summary>
        /// Passed to waveBusterMgr when the ship is killed, and handed on to asteroid fragments.
        /// </summary>
        int patId;      // pattern number (if any)
        
        // test
        int test;
        /// <summary>
        /// test counts 0..24 and test2 counts 0..19. Both advance only on frames where the right
        /// stick is aiming, and processHuman uses them to pace extra shots.
        /// </summary>
        int test2;
        
        // animation counter
        int hazCycle;
        
        // helper
        Vector2 miscDp;                 
        /// <summary>
        /// Scratch reference to a shared part definition, held only while screenSize is worked out.
        /// </summary>
        CshipElement miscSe;            
                                        
        public Vector2 getVel()         
        {
            return vel;
        }
        
        public void setVel(Vector2 v)  
        {
            vel = v;
        }
        
        public Vector2 getPos() 
        {
            return pos;
        }

        public void setPos(Vector2 npos)    
        {
            pos = npos;
        }
        
        public float getRot()            
        {
            return rot;
        }
        
        /// <summary>
        /// Has an effect only when behUseAimPos is set; BullDog ships replace the value every
        /// frame.
        /// </summary>
        public void setAimPos(Vector2 pos) 
        {
            behAimPos = pos;
        }
        
        /// <summary>
        /// Allocates the part slots once and leaves the ship inactive; process and draw do nothing
        /// until createShip runs.
        /// </summary>
        public Cship(Game1 gamePtr, int shipId) 
        {
            id = shipId;
            inUse = false;
            for (int idx = 0; idx < Cship.MaxElementsInst; idx++)
            {
                elementInst[idx] = new CshipElementInst();
                elementInst[idx].inUse = false;
                elementInst[idx].turretConnect1 = -1;
                elementInst[idx].turretConnect2 = -1;
                elementInst[idx].wingConnect1 = -1;
                elementInst[idx].wingConnect2 = -1;
                elementInst[idx].damage = 0;
            }
            
            game = gamePtr;
            pos.X = 0;
            pos.Y = 0;
            rot = (float)Math.PI;
        }
        
        /// <summary>
        /// A dying ship still runs its normal update after the death step. processHuman returns at
        /// once for a dying player, while an AI ship still moves that frame and processFiring skips
        /// it.
        /// </summary>
        public void process()
        {
            if (inUse == false)
            {
                return;
            }
            
            if (isDying == true)
            {
                if (isHuman == true)          
                    processDyingHumanShip();
                else
                    processDyingAIShip();
            }
            
            if (isHuman == true)
            {
                processHuman();
            }
            else
            {
                processAI();
            }
        }
        
        /// <summary>
        /// Handles player id for one frame. The right trigger fires a super bomb, the right stick
        /// aims and enables firing, and music power chooses which shots go out; the left stick then
        /// accelerates the ship, which is kept inside a box.
        /// </summary>
        private void processHuman()
        {
            bool doFire = false;
            // Number of power pickups held. Each count from 1 to 5 unlocks another shot pattern
            // below.
            int numPickups = game.multiplierMgr.getNumPowPickups();
            bool beatHazard = game.multiplierMgr.isBeatHazard;
            
            if (isDying == true)
            {
                return;
            }
            
            // try to fire super bomb
            if (game.oldPadState[id].Triggers.Right <= 0.1f)
            {
                // Fires only on the frame the trigger crosses 0.1 from below, comparing last
                // frame's pad with this one, so holding the trigger spends one bomb.
                if (game.padState[id].Triggers.Right > 0.1f)
                {
                    if (game.gameMgr.numSuperBombs > 0)
                    {
                        game.gameMgr.numSuperBombs--;
                        doSuperBomb();
                        game.achievementMgr.clearDontFireFor1Min();
                        game.multiplierMgr.clearDareDevilTimer();
                        
                        // In coop a bomb gives both players 3 seconds of protection, not only the
                        // player who used it.
                        if (game.coopMode == true)
                        {
                            game.shipMgr.ship[0].invincibleTimer = 3.0f;
                            game.shipMgr.ship[1].invincibleTimer = 3.0f;
                        }
                        else
                        {
                            invincibleTimer = 3.0f;
                        }
                    }
                }
            }
            
            // check aiming
            if (game.padState[id].ThumbSticks.Right.LengthSquared() > 0.1f)
            {
                // A squared deflection above 0.1, about 0.32 of full stick travel, counts as
                // aiming and firing.
                doFire = true;
                game.achievementMgr.clearDontFireFor1Min();
                test++;
                // Because test wraps at 25, the test == 1 branch below fires once in every 25
                // aiming frames.
                test %= 25;
                // Y is negated because stick up is positive while screen Y grows downward.
                // Subtracting PI/2 then maps the angle into rot's convention, where rot 0 faces
                // +Y: pushing straight up gives -PI, which faces -Y.
                float w = (float)Math.Atan2(-game.padState[id].ThumbSticks.Right.Y, game.padState[id].ThumbSticks.Right.X);
                w -= (float)(Math.PI / 2.0f);
                float nRot = w - rot;

                // Wraps the difference into -PI..PI so the ship turns the short way. Example:
                // target 3.0 and rot -3.0 give 6.0, which wraps to about -0.28.
                while (nRot > Math.PI){nRot -= (float)(Math.PI * 2.0f);}
                while (nRot < -Math.PI){nRot += (float)(Math.PI * 2.0f);}

                // Closes half of the remaining angle each frame, so aim eases in rather than
                // snapping.
                rot += (float)(nRot * 0.5f);
                test2 = (test2 + 1) % (int)(20.0f);
            }
            
            // auto fire when looking at music
            if (numPickups >= 1)
            {
                // Band 0 above 0.6 sends a missile volley on every aiming frame; below that it
                // fires only on the frame where test is 1.
                if (game.music.getFreqPower(0) > 0.6f)
                {
                    // numBulletsTotal rises whether or not the player is aiming, so it counts shot
                    // chances rather than shots fired.
                    game.gameMgr.numBulletsTotal += 1;
                    if (doFire == true)
                    {
                        fireMissile(id);
                    }
                }
                else if (test == 1)
                {
                    game.gameMgr.numBulletsTotal += 1;
                    if (doFire == true)
                    {
                        fireMissile(id);
                    }
                }
            }
            
            // During beat hazard, loud frames add boss turret fire from the ship, and hazCycle
            // counts only every third such frame in numBulletsTotal.
            if (beatHazard == true)
            {
                if (game.music.getFreqPower(50) > 0.5f)
                {
                    if (doFire == true)
                    {
                        game.missileMgr.fireMissile(EMissleType.BossTurretFire, getPos(), getRot(), id);
                    }
                    hazCycle++;
                    if ((hazCycle % 3) == 0)
                    {
                        game.gameMgr.numBulletsTotal++;
                    }
                }
            }
            // The single centre laser needs band 50 above 0.5; the spread lasers below need more
            // power and more pickups.
            if (game.music.getFreqPower(50) > 0.5f)
            {
                game.gameMgr.numBulletsTotal += 1;
                if (doFire == true)
                {
                    fireLaser(rot, 0.0f, id);
                }
            }
            
            // Above 0.6, the 2nd and 3rd pickups add lasers at +0.2 and -0.2 radians. fireLaser
            // flips the sign again between laser turrets.
            if (game.music.getFreqPower(50) > 0.6f)
            {
                if (numPickups >= 2)
                {
                    game.gameMgr.numBulletsTotal++;
                    if (doFire == true)
                    {
                        fireLaser(rot, 0.2f, id);
                    }
                }
                
                game.gameMgr.numBulletsTotal++;
                if ( numPickups >= 3)
                {
                    if (doFire == true)
                    {
                        fireLaser(rot, -0.2f, id);
                    }
                }
            }
            
            // The widest pair, at plus and minus 0.4, needs power above 0.67 and is skipped while
            // the game reports running slowly.
            if ((game.music.getFreqPower(50) > 0.67f) && (game.isRunningSlowly == false))
            {
                game.gameMgr.numBulletsTotal++;
                if ( numPickups >= 4)
                {
                    if (doFire == true)
                    {
                        fireLaser(rot, 0.4f, id);
                    }
                }
                
                game.gameMgr.numBulletsTotal++;
                if ( numPickups >= 5)
                {
                    if (doFire == true)
                    {
                        fireLaser(rot, -0.4f, id);
                    }
                }
            }
            
            // extra laser shot depending on music power
            if (test2 < (game.music.getFreqPower(50) * 20.0f))
            {
                // test2 runs 0..19, so this extra shot's share of frames grows with power.
                // Example: power 0.5 sets the threshold at 10, so it fires on 10 of every 20
                // aiming frames.
                game.gameMgr.numBulletsTotal += 1;
                if (doFire == true)
                {
                    fireLaser(rot, 0.0f, id);
                }
            }
            
            // movement
            vel.X += game.padState[id].ThumbSticks.Left.X * game.frameComp * 1.2f;
            // Stick input is scaled by frameComp. Y is subtracted because stick up is positive
            // while screen Y grows downward.
            vel.Y -= game.padState[id].ThumbSticks.Left.Y * game.frameComp * 1.2f;
            
            // Caps speed at 4.8 by rescaling, which keeps the direction.
            if (vel.LengthSquared() > 4.8f * 4.8f)
            {
                vel.Normalize();
                vel *= 4.8f;
            }

            // With the stick near centre the ship drifts to a stop, losing 5 percent of its speed
            // each frame.
            if (game.padState[id].ThumbSticks.Left.LengthSquared() < 0.10f)
            {
                vel *= 0.95f;
            }

            // spin
            rotRate = rotRate * 0.85f;
            rot += rotRate;

            // update pos
            pos += vel;
            
            // Keeps the player 50 units inside the 1280 by 720 area, putting it back one unit
            // inside any limit it crosses.
            if (pos.X >= 1230)
            {
                pos.X = 1229;
            }
            if (pos.X <= 50)
            {
                pos.X = 51;
            }
            if (pos.Y >= 670)
            {
                pos.Y = 669;
            }
            if (pos.Y <= 50)
            {
                pos.Y = 51;
            }
        }

        /// <summary>
        /// AI step for one frame, in a fixed order: thrust effects, turning toward the target
        /// player, steering toward the aim point or along rot, moving, wrapping, then firing from
        /// the updated position.
        /// </summary>
        private void processAI()
        {
            // BossMissile shows a thrust effect behind it on about half its frames; BullDog shows
            // one every frame.
            if ((shipType == EshipType.BossMissile) && (game.rand.Next(2) == 0))
            {
                game.effectMgr.thrustExplo(pos, rot + (float)Math.PI);
            }
            if ((shipType == EshipType.BullDog))
            {
                game.effectMgr.thrustExplo(pos, rot + (float)Math.PI);
            }
            // face player          
            if (behFacePlayer == true)            
            {
                Vector2 relPos = new Vector2(0, 0);
                float trgRot; 

                // work out target rot       
                if ((game.coopMode == true) && (aimAtPlayer1 == true))
                {
                    relPos = game.shipMgr.ship[1].pos - pos;
                }
                else
                {
                    relPos = game.shipMgr.ship[0].pos - pos;
                }

                // Angle from this ship to the target player, shifted by PI/2 into rot's convention
                // and then wrapped to -PI..PI.
                trgRot = (float)Math.Atan2((double)relPos.Y, (double)relPos.X);
                
                trgRot -= (float)(Math.PI/2.0f);
                float nRot = trgRot - rot;

                while (nRot > Math.PI){nRot -= (float)(Math.PI * 2.0f);}
                while (nRot < -Math.PI){nRot += (float)(Math.PI * 2.0f);}

                // have a wobble on mini boss ships
                if (isMiniBoss == true)
                {
                    // Bosses close only 0.2 or 0.5 percent of the gap per frame, so they turn
                    // slowly and lag. Ordinary ships close 10 percent.
                    if (shipType == EshipType.SuperBoss)
                    {
                        rot += (float)(nRot * 0.002f);
                    }
                    else
                    {
                        rot += (float)(nRot * 0.005f);
                    }
                }
                else if (shipType == EshipType.BossMissile)
                {
                    // BossMissile turns a fixed 0.02 radians per frame toward the target, so its
                    // turn rate stays the same however far off it is.
                    if (nRot > 0.0f)
                    {
                        rot += 0.02f;
                    }
                    else
                    {
                        rot -= 0.02f;
                    }
                }
                else if (shipType == EshipType.BossMissile2)
                {
                    // BossMissile2 only steers once its speed exceeds 1.5 times frameComp. The
                    // squared length is compared against 1.5 squared, which is 2.25.
                    if (vel.LengthSquared() > 2.25f * game.frameComp * game.frameComp)
                    {
                        if (nRot > 0.0f)
                        {
                            rot += 0.03f;
                        }
                        else
                        {
                            rot -= 0.03f;
                        }
                    }
                }
                else
                {
                    rot += (float)(nRot * 0.1f);
                }
            }
            // Ships that are not facing a player spin at rotRate; asteroids and dying ships turn
            // this way.
            if (behFacePlayer == false)
            {
                rot += rotRate;
            }

            // USE AIM POS - move towards global aim pos, bull dog ships all move towards first ship or previous if first dead
            if (behUseAimPos == true)
            {
                if (shipType == EshipType.BullDog)
                {
                    behAimPos = game.shipMgr.ship[0].getPos();
                    
                    // Each BullDog aims at the nearest live BullDog with a lower id, scanning down
                    // to id 1. If none is found it keeps ship 0's position.
                    for (int i = id - 1; i > 0; i--)
                    {
                        if ((game.shipMgr.ship[i].inUse == true) && (game.shipMgr.ship[i].shipType == EshipType.BullDog))
                        {
                            behAimPos = game.shipMgr.ship[i].getPos();
                            break;
                        }
                    }
                }

                float forceScale;

                if (shipType == EshipType.BullDog)
                {
                    // The pull grows with distance. Example: a BullDog 100 units from its aim
                    // point at frameComp 1 gains 0.08 of velocity that frame.
                    forceScale = 0.0008f * game.frameComp;
                }
                else
                {
                    forceScale = 0.00032f * game.frameComp;
                }
                
                Vector2 toPoint = (behAimPos - pos);
                toPoint.X *= forceScale;
                toPoint.Y *= forceScale;
                vel += toPoint;

                float maxVel;
                
                if (isMiniBoss == true)
                {
                    maxVel = 1.2f * game.frameComp;
                }
                else if (shipType == EshipType.BullDog)
                {
                    maxVel = 3.0f * game.frameComp;
                }
                else
                {
                    maxVel = 4.0f * game.frameComp;
                }
                // Soft speed limit: above maxVel, speed loses 4 percent per frame, and above 1.5
                // times maxVel it loses a further 20 percent, so overshoots are damped rather than
                // clipped.
                if (vel.LengthSquared() > (maxVel * maxVel))
                {
                    vel.X *= 0.96f;
                    vel.Y *= 0.96f;
                }
                
                if(vel.Length() > (maxVel * 1.5f))
                {                    
                    vel.X *= 0.8f;
                    vel.Y *= 0.8f;
                }                
            }
            if (behFlyDownRot == true)
            {
                float maxVel;
                
                // Keeps only the speed and turns it to point along rot. The Z-roll quaternion
                // rotates (0, speed) by rot, so rot 0 moves toward +Y.
                vel.Y = vel.Length();
                vel.X = 0;
                Quaternion q = Quaternion.CreateFromYawPitchRoll(0, 0, rot);
                vel = Vector2.Transform(vel, q);
                if (shipType == EshipType.BossMissile)
                {
                    maxVel = 3.5f * 3.5f * game.frameComp * game.frameComp;                
                }
                else
                {
                    maxVel = 2.5f * 2.5f * game.frameComp * game.frameComp;
                }

                // maxVel holds a squared value here. Speed grows 5 percent per frame up to 3.5 or
                // 2.5 times frameComp; example: from the 0.1 launch speed, reaching 3.5 takes
                // about 73 frames.
                if (vel.LengthSquared() < maxVel)
                {
                    vel.X *= 1.05f;
                    vel.Y *= 1.05f;
                }
            }

            // update pos
            pos.X += vel.X;
            pos.Y += vel.Y;

            // wrap pos            
            if (behWrapPos == true)
            {
                // wrap
                if (pos.X > 1280 + 100)
                {
                    // Going 100 units past an edge moves the ship to one unit inside the opposite
                    // margin, so the opposite check cannot fire in the same frame.
                    pos.X = -100 + 1;
                }
                if (pos.X < -100)
                {
                    pos.X = 1280 + 100 - 1;
                }                
                if (pos.Y > 720 + 100)
                {
                    pos.Y = -100 + 1;
                }
                if (pos.Y < -100)
                {
                    pos.Y = 720 + 100 - 1;
                }
            }
            
            // fire
            processFiring();
        }
        
        /// <summary>
        /// Non-boss AI ships fire at random, and only while fully inside 1280 by 720 with no player
        /// protected. The chance per frame is 1 in 1000, or 1 in 1500 on Easy, under a cap on AI
        /// missiles in flight.
        /// </summary>
        private void processFiring()
        {
            if (isDying == true)
            {
                return;
            }
            if (isMiniBoss == true)
            {
                processMiniBossFiring();
                return;
            }
            // no invincible
            if (game.isEitherPlayerInvincible() == true)
            {
                return;
            }
            // not on screen
            if (pos.X < 0)
            {
                return;
            }
            if (pos.Y < 0)
            {
                return;
            }
            if (pos.X > 1280)
            {
                return;
            }
            if (pos.Y > 720)
            {
                return;
            }

            // base chance of firing            
            int chance;

            if (game.gameMgr.gameDifficulty == Edifficulty.Easy)
            {
                chance = 1500;
            }
            else 
            {
                chance = 1000;
            }

            //max firing difficulty
            if (game.rand.Next(chance) == 1)
            {
                // The cap starts at -4 and grows by 2 per wave, so it is at most zero up to wave 2
                // and nothing fires then. Example: wave 5 gives 6, which Easy cuts to 4.
                int maxShipsFiring = -4; 
                int diffMax = MaxElementsInst;

                if (game.gameMgr.gameDifficulty == Edifficulty.Easy)
                {
                    diffMax = 4;
                }
                                
                maxShipsFiring += game.gameMgr.waveNum * 2;
                
                if (maxShipsFiring > diffMax)
                {
                    maxShipsFiring = diffMax;
                }

                // only fire if not too many AI missiles are in flight
                if (game.missileMgr.getNumAiMissiles() < maxShipsFiring)
                {
                    fireLaser(rot, 0.0f, id);
                }
            }
        }

        // fire this ships missiles
        private void fireLaser( float rot, float rotAdd, int firedFromId)
        {
            // Walks every live part. What a turret fires depends on its kind and the ship type,
            // and the origin is its drawPos from the last draw.
            for (int i = 0; i < MaxElementsInst; i++)
            {
                if (elementInst[i].inUse == true)
                {
                    // A BullDog missile turret fires a three-blob fan at rot and at plus and minus
                    // 0.1 radians.
                    if ((elementInst[i].type == EshipElement.MissileTurret) && (shipType == EshipType.BullDog))
                    {
                        game.missileMgr.fireMissile(EMissleType.AIBlob, elementInst[i].drawPos, rot + 0.1f, firedFromId);
                        game.missileMgr.fireMissile(EMissleType.AIBlob, elementInst[i].drawPos, rot, firedFromId);
                        game.missileMgr.fireMissile(EMissleType.AIBlob, elementInst[i].drawPos, rot - 0.1f, firedFromId);
                        game.audioMgr.playBossMissileFire();
                        game.audioMgr.playBossMissileFire();
                    }
                    if (elementInst[i].type == EshipElement.LaserTurret)
                    {
                        if (isHuman == true)
                        {
                            game.missileMgr.fireMissile(EMissleType.Laser, elementInst[i].drawPos, rot + rotAdd, firedFromId);
                            // Human lasers alternate the offset sign across laser turrets.
                            // Example: with two turrets and rotAdd 0.2, one shot goes at +0.2 and
                            // the other at -0.2.
                            rotAdd = -rotAdd;
                        }
                        else if (shipType == EshipType.ArmedScout)
                        {
                            game.missileMgr.fireMissile(EMissleType.AIBlob, elementInst[i].drawPos, rot, firedFromId);
                            game.audioMgr.playBossBlobFire();
                        }
                        else if (shipType == EshipType.Fighter)
                        {
                            // Fighter laser turrets launch homing BossMissile ships through
                            // shipMgr instead of projectiles. The new missiles get this ship's
                            // target player.
                            game.shipMgr.createShip(EshipType.BossMissile, false, (int)elementInst[i].drawPos.X, (int)elementInst[i].drawPos.Y, -1, rot, this.aimAtPlayer1);
                            game.audioMgr.playBossMissileFire();
                        }
                        else if ( (shipType == EshipType.MiniBoss) || (shipType == EshipType.SuperBoss))
                        {
                            // Boss turrets fire along their own tracked rot, not the ship's.
                            game.missileMgr.fireMissile(EMissleType.AIBlob, elementInst[i].drawPos, elementInst[i].rot, firedFromId);
                        }
                        else
                        {
                            game.missileMgr.fireMissile(EMissleType.Laser, elementInst[i].drawPos, rot, firedFromId);
                            game.audioMgr.playBossMissileFire();
                        }
                    }
                }
            }
        }
        
        private void fireMissile(int firedFromId)
        {
            // Each live missile turret fires one Missile along the ship's rot, whatever that
            // turret's own aim is.
            for (int i = 0; i < MaxElementsInst; i++)
            {
                if (elementInst[i].inUse == true)
                {
                    if (elementInst[i].type == EshipElement.MissileTurret)
                    {
                        game.missileMgr.fireMissile(EMissleType.Missile, elementInst[i].drawPos, this.getRot(), firedFromId);
                    }
                }
            }
        }

        // draw an element, and recursively draws sub elements
        private void drawElement(int idx, Vector2 Epos, float Erot) 
        {
            // Shared definition for this part's kind, giving its sprite and the offsets where it
            // and its children attach.
            EshipElement ship = elementInst[idx].type;
            CshipElement se = game.shipMgr.element[(int)ship];
            Vector2 off;
            Quaternion q;

            // The tint starts white and is shifted by enemy kind or coop player id. Dying and a
            // recent hit both replace it with hitFlashCol.
            Color c = game.colWhite;

            if (isHuman == false)
            {
                if (shipType == EshipType.ArmedScout)
                {
                    byte a = (byte)220;
                    c.B = a;
                    c.G = a;
                }
                if (shipType == EshipType.Fighter)
                {
                    byte a = (byte)220;
                    c.R = a;
                    c.G = a;
                }
            }

            if ((game.coopMode == true) && (isHuman == true))
            {
                if (id == 0)
                {
                    byte a = (byte)210;
                    c.B = a;
                    c.G = a;
                }
                else
                {
                    byte a = (byte)210;
                    c.R = a;
                    c.G = a;
                }
            }

            // if ship is dying flash red
            if (isDying == true)
            {
                c = game.shipMgr.hitFlashCol;
            }

            // flash element if it was recently hit
            if (elementInst[idx].flash > 0.0f)
            {
                // The hit flash counts down here, while drawing, so it only decays on frames when
                // this part is drawn.
                elementInst[idx].flash -= game.frameTimeX;
                c = game.shipMgr.hitFlashCol;
            }

            // adjust turret rot for aiming
            if (isMiniBoss == true)
            {
                // Boss turrets are drawn at their own tracked rot plus PI, the same offset draw
                // applies to the ship's rot.
                if ((elementInst[idx].type == EshipElement.LaserTurret) ||
                    (elementInst[idx].type == EshipElement.MissileTurret) ||
                    (elementInst[idx].type == EshipElement.SweepBlobTurret) ||
                    (elementInst[idx].type == EshipElement.RadialMissleTurret))
                {
                    Erot = elementInst[idx].rot + (float)Math.PI;
                }
            }
            
            // The part's own offset is scaled and rotated into place before it is drawn.
            off = se.fixOffest * scale;
            q = Quaternion.CreateFromYawPitchRoll(0, 0, Erot);
            off = Vector2.Transform(off, q);

            Epos += off;

            // A freed part is neither drawn nor descended into, so its children disappear with it;
            // its drawPos keeps its last value.
            if (elementInst[idx].inUse == true)
            {
                game.spriteDraw(game.sprSheetTex, Epos,
                                c, Erot, scale * elementInst[idx].scale, false, false, 0, se.esprite);
            }
            else
            {
                return;
            }

            // Stored for firing and checkCollisions, which find a part's screen position only
            // through this field.
            elementInst[idx].drawPos = Epos;

            // wing 1
            if (elementInst[idx].wingConnect1 != -1)
            {
                off = se.wingOffset1 * scale;
                q = Quaternion.CreateFromYawPitchRoll(0, 0, Erot);
                off = Vector2.Transform(off, q);
                off += Epos;

                // A wing takes its parent's rot plus a fixed angle from its definition.
                drawElement(elementInst[idx].wingConnect1, off, Erot + se.wing1Ang);
            }
            // wing 2
            if (elementInst[idx].wingConnect2 != -1)
            {
                off = se.wingOffset2 * scale;
                q = Quaternion.CreateFromYawPitchRoll(0, 0, Erot);
                off = Vector2.Transform(off, q);
                off += Epos;

                drawElement(elementInst[idx].wingConnect2, off, Erot + se.wing2Ang);
            }
            // turret 1
            if (elementInst[idx].turretConnect1 != -1) 
            {
                off = se.weaponOffset1 * scale;
                q = Quaternion.CreateFromYawPitchRoll(0, 0, Erot);
                off = Vector2.Transform(off, q);
                off += Epos;
                // Turret children are drawn at the ship's rot plus PI, not at the angle of the
                // wing they hang from.
                Erot = getRot() + (float)Math.PI;

                drawElement(elementInst[idx].turretConnect1, off, Erot);
            }
            // turret 2
            if (elementInst[idx].turretConnect2 != -1)
            {
                off = se.weaponOffset2 * scale;
                q = Quaternion.CreateFromYawPitchRoll(0, 0, Erot);
                off = Vector2.Transform(off, q);
                off += Epos;
                Erot = getRot() + (float)Math.PI;
                drawElement(elementInst[idx].turretConnect2, off, Erot);
            }
        }

        public void draw() 
        {            
            if (inUse == false)
                return;
            // A dying human ship is not drawn at all while its death sequence runs.
            if ((isHuman == true) && (isDying == true))
                return;
            if (isHuman == true)
            {
                // Blinking: flash drops by frame time and is reloaded to 0.1, and the ship is
                // skipped while flash is under 0.05, giving about equal on and off halves.
                if (invincibleTimer > 0.0f)
                {
                    invincibleTimer -= game.frameTimeX;
                    flash -= game.frameTimeX;
                    if (flash < 0.0f)
                    {
                        flash = 0.1f;
                    }
                    if (flash < 0.05f)
                    {
                        return;
                    }
                }
            }
            
            // inside
            if (shipType == EshipType.BossMissile)
            {
                Color c;
                // Core size follows music sample power, so the missile pulses with the track; the
                // second sprite spins at 1.5 times rot.
                float size = 0.5f + (game.music.getSamplePower(70) * 2.0f);
                
                c = game.music.getFreqPowerColor(50, 1);
                c.A = 120;
                
                game.spriteDraw(game.sprSheetTex, pos,
                                c, rot, size * 1.2f, false, true, 15, Esprite.photon3);
                
                c = game.colWhite;
                c.A = 170;
                game.spriteDraw(game.sprSheetTex, pos,
                                c, rot * 1.5f, size * 0.75f, false, false, 25, Esprite.photon3);
            }

            if (shipType == EshipType.BossMissile2)
            {
                Color c;
                float size = 0.7f + (game.music.getSamplePower(70) * 3.0f);                
                
                c = game.music.getFreqPowerColor(50, 1);
                c.A = 120;
                game.spriteDraw(game.sprSheetTex, pos,
                                c, spitAng, size, false, true, 20, Esprite.flare);
                // spitAng only changes when this ship is drawn, so the flare's spin rate depends
                // on draw frequency.
                spitAng += 0.5f;
	
                c = game.music.getSamplePowerColor(50, 2);
                c.A = 150;
                game.spriteDraw(game.sprSheetTex, pos,
                                c, 0, size * 1.5f, false, false, 15, Esprite.Line);
            }

            // Drawing always starts at slot 0 with rot plus PI, the same offset used for turret
            // children.
            drawElement(0, pos, rot + (float)Math.PI);
        }
        
        // damage multiplier for the ship type
        private float getShipStrength()
        {
            // Incoming damage is multiplied by this before it is added to a part, which breaks at
            // 100. Example: MiniBoss 0.035 means a part needs about 2857 raw damage; human 100
            // means damage of 1 kills.
            if (isHuman == true)
            {
                return 100;
            }
            
            switch (shipType)
            {
            case EshipType.Fighter:
                return 0.5f;
            case EshipType.AsteroidB:
                return 0.1f;
            case EshipType.AsteroidM:
                return 0.3f;
            case EshipType.AsteroidS:
                return 1.0f;
            case EshipType.Scout:
                return 1.0f;
            case EshipType.ArmedScout:
                return 1.0f;
            case EshipType.MiniBoss:
                return 0.035f;
            case EshipType.BossMissile:
                return 1.0f;
            case EshipType.BossMissile2:
                return 2.0f;
            case EshipType.SuperBoss:
                {
                    if (game.gameMgr.gameDifficulty == Edifficulty.Easy)
                        return 0.02f;
                    else if (game.gameMgr.gameDifficulty == Edifficulty.Medium)
                        return 0.015f;
                    else if (game.gameMgr.gameDifficulty == Edifficulty.Hard)
                        return 0.01f;
                    else if (game.gameMgr.gameDifficulty == Edifficulty.Insane)
                        return 0.01f;
                }
                break;
            case EshipType.BullDog:
                {
                    if (game.gameMgr.gameDifficulty == Edifficulty.Easy)
                        return 0.06f;
                    else if (game.gameMgr.gameDifficulty == Edifficulty.Medium)
                        return 0.05f;
                    else if (game.gameMgr.gameDifficulty == Edifficulty.Hard)
                        return 0.04f;
                    else if (game.gameMgr.gameDifficulty == Edifficulty.Insane)
                        return 0.04f;
                }
                break;
            }
            
            // Reached for types without a case, and for the two difficulty-dependent types when
            // the difficulty matches none of the four branches.
            game.error("unknown ship type");
            return 0;
        }
        
        // create ship of the given type (different element structures)
        public void createShip(EshipType type, bool humanControl, int x, int y, int npatId, float shipRot, bool bAimAtPlayer1)
        {
            // Clears every slot and link first, and parks drawPos at -100 so a part is not tested
            // against a previous ship's position before its first draw.
            for (int i=0; i < MaxElementsInst; i++)
            {
                elementInst[i].inUse = false;
                elementInst[i].turretConnect1 = -1;
                elementInst[i].turretConnect2 = -1;
                elementInst[i].wingConnect1 = -1;
                elementInst[i].wingConnect2 = -1;
                elementInst[i].damage = 0;
                elementInst[i].drawPos.X = -100;
                elementInst[i].drawPos.Y = -100;
            }
            
            shipType = type;
            isDying = false;
            inUse = true;
            isHuman = humanControl;
            scale = 1.0f;
            pos.X = x;
            pos.Y = y;
            patId = npatId;
            isMiniBoss = false;
            rot = shipRot;
            aimAtPlayer1 = bAimAtPlayer1;
            
            // behaviours
            behFacePlayer = false;
            behUseAimPos = false;
            behFlyDownRot = false;
            // Wrapping is on by default; every builder below turns it off except createAsteroid,
            // so only asteroids wrap.
            behWrapPos = true;
            
            // Player and AI fighters share the same type values and differ only by humanControl.
            // Each branch returns, so exactly one builder runs.
            if ((type == EshipType.Fighter) || 
                (type == EshipType.Scout) || 
                (type == EshipType.ArmedScout))
            {
                if (isHuman == true)
                {
                    createPlayerFighter(type);
                    return;
                }
                
                createFighter(type);
                return;
            }
            if (type == EshipType.AsteroidB)
            {
                // The three asteroid sizes differ in the scale passed here: 1, 0.85 and 0.7.
                createAsteroid(1);
                return;
            }
            if (type == EshipType.AsteroidM)
            {
                createAsteroid(0.85f);
                return;
            }
            if (type == EshipType.AsteroidS)
            {
                createAsteroid(0.7f);
                return;
            }
            if (type == EshipType.BullDog)
            {
                createBullDog();
                return;
            }
            if (type == EshipType.MiniBoss)
            {
                isMiniBoss = true;
                createMiniBoss();
                return;
            }
            if (type == EshipType.SuperBoss)
            {
                isMiniBoss = true;
                createSuperBoss();
                return;
            }
            if (type == EshipType.BossMissile)
            {
                createBossMissile();
                return;
            }
            if (type == EshipType.BossMissile2)
            {
                createBossMissile2();
                return;
            }
            game.error("unknown ship type");
        }
        // build element structure of player ship (turret/wings)
        public void createPlayerFighter(EshipType type)
        {
            scale = 0.2f;

            // Part 0 is always the body; wings and turrets attach through the slot indices
            // addElement returns.
            elementInst[0].type = EshipElement.Body;
            elementInst[0].inUse = true;
            elementInst[0].scale = 1.0f;
            elementInst[0].damage = 0.0f;
            miscSe = game.shipMgr.element[(int)elementInst[0].type];
            elementInst[0].screenSize = game.spriteMgr.spriteRect[(int)miscSe.esprite].Width * scale / 2.0f;

            // behaviours
            behFacePlayer = true;
            behWrapPos = false;

            // fighter elements
            
            int idx;
            
            if (type == EshipType.Scout)
            {
                behUseAimPos = true;
                scale = 0.4f;
            }
 
            if (type == EshipType.ArmedScout)
            {
                behUseAimPos = true;
                vel.Y = 0;
                // The ArmedScout player starts moving right at 5 units per frame.
                vel.X = 5.0f;
                // turret
                idx = addElement(EshipElement.LaserTurret);
                this.elementInst[0].turretConnect1 = idx;
                this.scale = 0.4f;

            }
            
            if (type == EshipType.Fighter)
            {
                // Both wings carry a laser and a missile turret, filling slots 1 to 6: right wing
                // 1 with turrets 2 and 3, left wing 4 with turrets 5 and 6.
                behUseAimPos = true;
                // right wing
                idx = addElement(EshipElement.RightWing);
                this.elementInst[0].wingConnect1 = idx;
                int idx2 = addElement(EshipElement.LaserTurret);
                this.elementInst[idx].turretConnect1 = idx2;
                idx2 = addElement(EshipElement.MissileTurret);
                this.elementInst[idx].turretConnect2 = idx2;
                
                // left wing
                idx = addElement(EshipElement.LeftWing);
                this.elementInst[0].wingConnect2 = idx;
                idx2 = addElement(EshipElement.LaserTurret);
                this.elementInst[idx].turretConnect1 = idx2;
                idx2 = addElement(EshipElement.MissileTurret);
                this.elementInst[idx].turretConnect2 = idx2;
            }
        }            
        public void createBullDog()
        {
            scale = 0.4f;

            elementInst[0].type = EshipElement.BullDogBody;
            elementInst[0].inUse = true;
            elementInst[0].scale = 1.0f;
            elementInst[0].damage = 0.0f;
            miscSe = game.shipMgr.element[(int)elementInst[0].type];
            elementInst[0].screenSize = game.spriteMgr.spriteRect[(int)miscSe.esprite].Width * scale / 2.0f;

            // turret
            int idx = addElement(EshipElement.MissileTurret);          
            // The single missile turret sits on the body's second turret link, and fireLaser turns
            // it into a three-blob fan.
            this.elementInst[0].turretConnect2 = idx;
            
            // behaviours
            behFacePlayer = true;
            behWrapPos = false;
            behFlyDownRot = false;
            behUseAimPos = true;
        }
        public void createSuperBoss()
        {
            scale = 1.0f;

            elementInst[0].type = EshipElement.SuperBossBody;
            elementInst[0].inUse = true;
            elementInst[0].scale = 1.0f;
            elementInst[0].damage = 0.0f;
            miscSe = game.shipMgr.element[(int)elementInst[0].type];
            elementInst[0].screenSize = game.spriteMgr.getSpriteRect(miscSe.esprite).Width * scale / 2.0f;

            // behaviours
            behFacePlayer = true;
            behWrapPos = false;
            this.behUseAimPos = true;

            // miniboss behaviours
            bossMode = EbossMode.Entrance;
            // Resetting the boss state here starts each boss in Entrance with fresh timers and
            // bossTurretNum at 0.
            bossModeTimer = 0.0f;
            bossMissileTimer = 0.0f;
            bossTurretNum = 0;

            // nose turrets
            int idx = addElement(this.game.gameMgr.bossTurret[2]);
            // The nose turrets take the third boss turret kind and each wing takes the first two,
            // all at 0.7 scale. This uses slots 1 to 8 and gives three attack kinds, matching
            // bossTurretNum cycling mod 3.
            this.elementInst[0].turretConnect1 = idx;
            this.elementInst[idx].scale = 0.7f;

            idx = addElement(this.game.gameMgr.bossTurret[2]);
            this.elementInst[0].turretConnect2 = idx;
            this.elementInst[idx].scale = 0.7f;

            // right wing
            idx = addElement(EshipElement.SuperBossWingRight);
            this.elementInst[0].wingConnect1 = idx;
            int idx2 = addElement(this.game.gameMgr.bossTurret[0]);
            this.elementInst[idx].turretConnect1 = idx2;
            this.elementInst[idx2].scale = 0.7f;
            idx2 = addElement(this.game.gameMgr.bossTurret[1]);
            this.elementInst[idx].turretConnect2 = idx2;
            this.elementInst[idx2].scale = 0.7f;

            // left wing
            idx = addElement(EshipElement.SuperBossWingLeft);
            this.elementInst[0].wingConnect2 = idx;
            idx2 = addElement(this.game.gameMgr.bossTurret[0]);
            this.elementInst[idx].turretConnect1 = idx2;
            this.elementInst[idx2].scale = 0.7f;
            idx2 = addElement(this.game.gameMgr.bossTurret[1]);
            this.elementInst[idx].turretConnect2 = idx2;
            this.elementInst[idx2].scale = 0.7f;
        }

        public void createFighter(EshipType type)
        {
            scale = 0.15f;

            elementInst[0].type = EshipElement.FighterBody;
            elementInst[0].inUse = true;
            elementInst[0].scale = 1.0f;
            elementInst[0].damage = 0.0f;
            miscSe = game.shipMgr.element[(int)elementInst[0].type];
            elementInst[0].screenSize = game.spriteMgr.spriteRect[(int)miscSe.esprite].Width * scale / 2.0f;

            // behaviours
            behFacePlayer = true;
            behWrapPos = false;

            // fighter elements
            int idx;

            // These are the AI variants, with scales from 0.12 to 0.18 against 0.2 to 0.4 for the
            // player builds. Scout gets wings only, so it has no turret to fire from.
            if (type == EshipType.Scout)
            {
                behUseAimPos = true;
                scale = 0.12f;
                // right wing
                idx = addElement(EshipElement.ScoutWingRight);
                this.elementInst[0].wingConnect1 = idx;
                
                // left wing
                idx = addElement(EshipElement.ScoutWingLeft);
                this.elementInst[0].wingConnect2 = idx;
            }
 
            if (type == EshipType.ArmedScout)
            {
                behUseAimPos = true;
                scale = 0.14f;
                // right wing
                idx = addElement(EshipElement.FighterWingRight);
                this.elementInst[0].wingConnect1 = idx;
                int idx2 = addElement(EshipElement.LaserTurret);
                this.elementInst[idx].turretConnect1 = idx2;
                idx2 = addElement(EshipElement.MissileTurret);
                this.elementInst[idx].turretConnect2 = idx2;
                
                // left wing
                idx = addElement(EshipElement.FighterWingLeft);
                this.elementInst[0].wingConnect2 = idx;
                idx2 = addElement(EshipElement.LaserTurret);
                this.elementInst[idx].turretConnect1 = idx2;
                idx2 = addElement(EshipElement.MissileTurret);
                this.elementInst[idx].turretConnect2 = idx2;
            }
            
            if (type == EshipType.Fighter)
            {
                // AI Fighter laser turrets spawn BossMissile ships rather than lasers; see
                // fireLaser.
                scale = 0.18f;
                behUseAimPos = true;
                // right wing
                idx = addElement(EshipElement.BomberWingRight);
                this.elementInst[0].wingConnect1 = idx;
                int idx2 = addElement(EshipElement.LaserTurret);
                this.elementInst[idx].turretConnect1 = idx2;
                idx2 = addElement(EshipElement.MissileTurret);
                this.elementInst[idx].turretConnect2 = idx2;
                
                // left wing
                idx = addElement(EshipElement.BomberWingLeft);
                this.elementInst[0].wingConnect2 = idx;
                idx2 = addElement(EshipElement.LaserTurret);
                this.elementInst[idx].turretConnect1 = idx2;
                idx2 = addElement(EshipElement.MissileTurret);
                this.elementInst[idx].turretConnect2 = idx2;
            }
        }        
        public void createBossMissile()
        {
            scale = 0.4f;
            
            elementInst[0].type = EshipElement.BossMissile;
            elementInst[0].inUse = true;
            elementInst[0].scale = 1.0f;
            elementInst[0].damage = 0.0f;
            miscSe = game.shipMgr.element[(int)elementInst[0].type];
            elementInst[0].screenSize = game.spriteMgr.spriteRect[(int)miscSe.esprite].Width * scale / 2.0f;
            
            //behaviours            
            behFacePlayer = true;
            behFlyDownRot = true;
            behWrapPos = false;
            behUseAimPos = false;
            // Launch velocity is 0.1 along rot, which createShip has already set from shipRot.
            // behFlyDownRot then grows it 5 percent per frame up to its cap.
            vel.X = 0;
            vel.Y = 0.1f;
            Quaternion q = Quaternion.CreateFromYawPitchRoll(0, 0, rot);
            vel = Vector2.Transform(vel, q);
        }
        public void createBossMissile2()
        {
            scale = 0.3f;
            
            elementInst[0].type = EshipElement.BossMissile2;
            elementInst[0].inUse = true;
            elementInst[0].scale = 1.0f;
            elementInst[0].damage = 0.0f;
            miscSe = game.shipMgr.element[(int)elementInst[0].type];
            elementInst[0].screenSize = game.spriteMgr.spriteRect[(int)miscSe.esprite].Width * scale / 2.0f;
            
            //behaviours
            behFacePlayer = true;
            behFlyDownRot = true;
            behWrapPos = false;
            behUseAimPos = false;
            // Same start as createBossMissile; the super boss radial salvo rescales this velocity
            // right after creation.
            vel.X = 0;
            vel.Y = 0.1f;
            Quaternion q = Quaternion.CreateFromYawPitchRoll(0, 0, rot);
            vel = Vector2.Transform(vel, q);
        }
        public void createMiniBoss()
        {
            scale = 0.75f;

            elementInst[0].type = EshipElement.BossBody;
            elementInst[0].inUse = true;
            elementInst[0].scale = 1.0f;
            elementInst[0].damage = 0.0f;
            miscSe = game.shipMgr.element[(int)elementInst[0].type];
            elementInst[0].screenSize = game.spriteMgr.spriteRect[(int)miscSe.esprite].Width * scale / 2.0f;

            // behaviours
            behFacePlayer = true;
            behWrapPos = false;
            this.behUseAimPos = true;

            // miniboss behaviours
            bossMode = EbossMode.Entrance;
            bossModeTimer = 0.0f;
            bossMissileTimer = 0.0f;
            bossTurretNum = 0;

            // right wing
            int idx = addElement(EshipElement.BossWingRight);
            // Each wing carries gameMgr.bossTurret[0] and [1], giving two attack kinds to match
            // bossTurretNum cycling mod 2.
            this.elementInst[0].wingConnect1 = idx;
            int idx2 = addElement(this.game.gameMgr.bossTurret[0]);
            this.elementInst[idx].turretConnect1 = idx2;
            idx2 = addElement(this.game.gameMgr.bossTurret[1]);
            this.elementInst[idx].turretConnect2 = idx2;

            // left wing
            idx = addElement(EshipElement.BossWingLeft);
            this.elementInst[0].wingConnect2 = idx;
            idx2 = addElement(this.game.gameMgr.bossTurret[0]);
            this.elementInst[idx].turretConnect1 = idx2;
            idx2 = addElement(this.game.gameMgr.bossTurret[1]);
            this.elementInst[idx].turretConnect2 = idx2;
        }        
        public void createAsteroid(float s)
        {
            float ba = 3.0f;
            
            scale = s;

            // Spin between -0.02 and 0.02 radians per frame.
            rotRate = ((float)game.rand.NextDouble() * 2 - 1) * 0.02f;
            
            // Base speed per axis is random in 0..1 plus a bias: 3 for big rocks, otherwise 0.4 or
            // 0.2 depending on wave and gDifficulty. It is then scaled by frameComp and each axis
            // gets a random sign.
            vel.X = (float)game.rand.NextDouble() * 1.0f;
            vel.Y = (float)game.rand.NextDouble() * 1.0f;
            
            // createShip has already stored the new type, so these checks see it.
            if (this.shipType == EshipType.AsteroidB)
            {
                vel.X += ba;
                vel.Y += ba;
            }
            else if (this.game.gameMgr.waveNum > 2)
            {
                if (this.game.gameMgr.gDifficulty > 80)
                {
                    vel.X += 0.4f;
                    vel.Y += 0.4f;
                }
                else
                {
                    vel.X += 0.2f;
                    vel.Y += 0.2f;
                }
            }
            else
            {
                vel.X += 0.2f;
                vel.Y += 0.2f;
            }
            
            vel.X *= game.frameComp;
            vel.Y *= game.frameComp;
            
            if (game.rand.Next(2) == 0)
            {
                vel.X *= -1.0f;
                
            }
            if (game.rand.Next(2) == 0)
            {
                vel.Y *= -1.0f;
            }
            
            if (shipType == EshipType.AsteroidM) 
            {
                // Medium rocks move 3 times the base speed and spin 1.5 times faster. Example: a
                // base of 0.7 per axis becomes 2.1.
                vel = vel * 3.0f;
                rotRate *= 1.5f;
                elementInst[0].type = EshipElement.Rock2;
            }
            else if (shipType == EshipType.AsteroidS) 
            {
                // Small rocks move 3 times the base speed, or 4 times after wave 2 when
                // gDifficulty exceeds 60, and spin 2.5 times faster.
                if (this.game.gameMgr.waveNum > 2)
                {
                    if (this.game.gameMgr.gDifficulty > 60)
                    {
                        vel = vel * 4.0f;
                    }
                    else
                    {
                        vel = vel * 3.0f;
                    }
                }
                else
                {
                    vel = vel * 3.0f;
                }
                
                rotRate *= 2.5f;
                elementInst[0].type = EshipElement.Rock3;
            }
            else
            {
                // Big rocks pick one of two rock sprites at random.
                if (game.rand.Next(2) == 0)
                {
                    elementInst[0].type = EshipElement.Rock1;
                }
                else
                {
                    elementInst[0].type = EshipElement.Rock1b;
                }

            }
            
            elementInst[0].inUse = true;
            elementInst[0].scale = 1.0f;
            elementInst[0].damage = 0.0f;
            miscSe = game.shipMgr.element[(int)elementInst[0].type];
            elementInst[0].screenSize = game.spriteMgr.spriteRect[(int)miscSe.esprite].Width * scale / 2.0f;
        }
        
        // add an element in the first free slot
        public int addElement(EshipElement type) 
        {
            int i;
            
            // Linear scan for the first unused slot. The returned index is what parents store in
            // their link fields.
            for (i=0; i < MaxElementsInst; i++)
            {
                if (elementInst[i].inUse == false)
                {
                    break;
                }
            }
            
            elementInst[i].inUse = true;
            elementInst[i].type = type;
            elementInst[i].damage = 0;
            elementInst[i].scale = 1.0f;
            miscSe = game.shipMgr.element[(int)elementInst[i].type];
            // screenSize is half the sprite width times the ship scale at call time, and
            // checkCollisions uses it as the half-size of the part's square hit box.
            elementInst[i].screenSize = game.spriteMgr.spriteRect[(int)miscSe.esprite].Width * scale / 2.0f;
            
            return i;
        }
        // remove ship from the active ships
        public void freeShip()
        {
            // Only clears inUse; the part slots keep their data until the next createShip.
            inUse = false;
            game.shipMgr.numActiveShips--;
        }
        // something has killed this ship
        public void killShip()
        {
            if ((shipType == EshipType.ArmedScout) ||
                (shipType == EshipType.Fighter) ||
                (shipType == EshipType.Scout) ||
                (shipType == EshipType.MiniBoss))
            {
                this.game.audioMgr.playShipHit();
            }
                
            if (shipType == EshipType.BullDog)
            {
                this.game.effectMgr.ring(pos);
                this.game.effectMgr.debris(pos, vel, 100, true);
            }
            
            // For a human ship, a kill only starts the death sequence, and it is ignored while
            // protected or with the invincibility cheat. processDyingHumanShip handles the rest.
            if (isHuman == true)
            {
                if (invincibleTimer > 0.0f)
                {
                    return;
                }

                if (this.game.cheatMgr.invincibiliyActive() == true)
                {
                    return;
                }
                
                isDying = true;
                deathTimer = 0.0f;
                return;
            }

            // AI kills report the pattern id and position to waveBusterMgr before any effects run.
            game.waveBusterMgr.checkWaveKill(patId, pos);

            game.effectMgr.ring(pos);
            
            if (isMiniBoss == true)
            {
                game.doMotionBlur(pos, 0.2f);
                game.doScreenShake(1.5f);
                
                // Bosses drop 4, 5 or 6 multiplier pickups by rank, doubled for the super boss, 20
                // units apart starting 20 left of the ship. Example: a rank-4 super boss drops 10,
                // from x-20 to x+160.
                Vector2 targetPos = pos;
                targetPos.X -= 20;
                                                
                int numPickups;
                
                if (game.gameMgr.rank >= 6)
                {
                    numPickups = 6;
                }
                else if (game.gameMgr.rank >= 3)
                {
                    numPickups = 5;
                }
                else
                {
                    numPickups = 4;
                }
                
                if (shipType == EshipType.SuperBoss)
                {
                    numPickups *= 2;
                }
                
                for (int i = 0; i < numPickups; i++)
                {
                    game.multiplierMgr.addPickUp(targetPos, pickupType.multiplier, true);
                    
                    targetPos.X += 20;
                }
                
                this.game.audioMgr.playBigExplosion();
                this.game.audioMgr.playBigExplosion();
            }
            
            // This only sets flags; the next process call runs processDyingAIShip, which frees the
            // ship.
            isDying = true;
            
            // start death effect
            behFacePlayer = false;
            behUseAimPos = false;
            behFlyDownRot = false;
            // Random spin between -0.1 and 0.1 radians per frame while the ship dies.
            rotRate = (float)(game.rand.NextDouble() - 0.5);
            rotRate *= 0.2f;
            deathThreshold = 0.0f;
        }
        // process death of human player ship
        public void processDyingHumanShip() 
        {
            // hax, re-enable first element on dying human ship
            elementInst[0].inUse = true;
            
            // killShip zeroes deathTimer, so this branch runs only on the first dying frame and
            // its effects happen once per death.
            if (deathTimer == 0.0f)
            {
                doDeathSuperBomb();
                game.multiplierMgr.decMultiplier();
                game.multiplierMgr.playerDied();
                if (game.gameMgr.numLives == 0)
                {
                    game.gameMgr.decLives();
                }
                game.achievementMgr.clearKillStrek();
                game.achievementMgr.clearDontFireFor1Min();

                // hack, lazy solution to don't show old position of ship when it starts dying
                for (int i = 0; i < MaxElementsInst; i++)
                {
                    elementInst[i].drawPos.X = -100;
                    elementInst[i].drawPos.Y = -100;
                }
            }
            
            // While the song plays and the game is not over, the timer advances by frame time;
            // otherwise it is set straight to 1.0.
            if ((game.music.songFinished() == false) && (game.gameMgr.isGameOver() == false))
            {
                deathTimer += game.frameTimeX;
            }
            else
            {
                // if song is over rush the death explosion
                deathTimer = 1.0f;
            }
            
            // After 2 seconds the player reappears at the centre of 1280 by 720 with 3 seconds of
            // protection, and a life is taken.
            if (deathTimer > 2.0f)
            {
                isDying = false;
                pos.X = 1280 * 0.5f;
                pos.Y = 720 * 0.5f;
                invincibleTimer = 3.0f;
                game.gameMgr.decLives();
            }
        }
        // process death of AI ship
        public void processDyingAIShip()
        {
            // Runs once per death, because freeShip clears inUse and process then skips this ship.
            // The ship is scored, asteroids split, and particles and debris are sized from the
            // body's screenSize.
            int numParticals;
            float ang;
            
            // hax, re-enable first element on dying AI ship
            elementInst[0].inUse = true;
            
            // slow ship
            vel.X *= 0.99f;
            vel.Y *= 0.99f;

            // ship explosion
            deathThreshold -= game.frameTimeX * 0.01f;

            ang = (float)game.rand.NextDouble() - 0.5f;
            ang *= 0.05f;
            game.effectMgr.thrustExplo(pos, rot + ang);
            game.vibeMgr.doKillRumble();
            game.audioMgr.playExplosion();

            game.gameMgr.incScore(this.shipType);
            this.freeShip();
            
            // break into smaller rocks (ai only)
            if (shipType == EshipType.AsteroidB)
            {
                game.multiplierMgr.addAsteroidPickUp(pos);
                // A big rock splits into two medium rocks, and a medium rock into two small ones,
                // or three after wave 2 when gDifficulty exceeds 60. Fragments spawn at this
                // position and keep patId.
                this.game.shipMgr.createShip(EshipType.AsteroidM, false, (int)pos.X, (int)pos.Y, this.patId, 0.0f, false);
                this.game.shipMgr.createShip(EshipType.AsteroidM, false, (int)pos.X, (int)pos.Y, this.patId, 0.0f, false);
            }
            if (shipType == EshipType.AsteroidM)
            {
                this.game.shipMgr.createShip(EshipType.AsteroidS, false, (int)pos.X, (int)pos.Y, this.patId, 0.0f, false);
                this.game.shipMgr.createShip(EshipType.AsteroidS, false, (int)pos.X, (int)pos.Y, this.patId, 0.0f, false);
                if (game.gameMgr.waveNum > 2)
                {
                    if (this.game.gameMgr.gDifficulty > 60)
                    {
                        this.game.shipMgr.createShip(EshipType.AsteroidS, false, (int)pos.X, (int)pos.Y, this.patId, 0.0f, false);
                    }
                }
            }

            numParticals = 25;
            if ((shipType == EshipType.BossMissile) || (shipType == EshipType.BossMissile2))
            {
                // 25 particles normally, or 8 for boss missiles through integer division.
                numParticals = numParticals / 3;
            }
            
            for (int p = 0; p < numParticals; p++)
            {
                game.effectMgr.thrustExplo(pos, (float)(game.rand.NextDouble() * Math.PI * 2.0f));
            }

            if (isMiniBoss == true)
            {
                this.game.effectMgr.debris(pos, vel, this.elementInst[0].screenSize * 1.5f, false); 
                this.game.effectMgr.debris(pos, vel, this.elementInst[0].screenSize * 1.5f, false); 
            }
            else if ((shipType == EshipType.ArmedScout) || (shipType == EshipType.Scout) || (shipType == EshipType.Fighter))
            {
                this.game.effectMgr.debris(pos, vel, this.elementInst[0].screenSize * 2.0f, true);
            }
            else
            {
                this.game.effectMgr.debris(pos, vel, this.elementInst[0].screenSize, false); 
            }
            
        }
        // check a missile against this ship
        // return true if missile handled
        public bool checkCollisions(Vector2 missilePos, float damage)
        {
            // Returns true once a live part takes the hit and its damage is applied. Dying ships,
            // and bosses while both players are dying, never take hits.
            if (isDying == true)
            {
                return false;
            }
            if ((this.isMiniBoss == true) && (game.areBothPlayersDying() == true))
            {
                return false;
            }

            // quick bounding box
            float bound = elementInst[0].screenSize;
            // Coarse box around the ship centre: body half-size plus 20, plus 60 more for bosses,
            // which rejects far misses before the per-part loop.
            bound += 20;
            if (isMiniBoss == true)
            {
                bound += 60;
            }
            if ((pos.X - bound) > missilePos.X)
            {
                return false;
            }
            if ((pos.X + bound) < missilePos.X)
            {
                return false;
            }
            if ((pos.Y - bound) > missilePos.Y)
            {
                return false;
            }
            if ((pos.Y + bound) < missilePos.Y)
            {
                return false;
            }
            
            // search through element tree
            for (int i = MaxElementsInst - 1; i >= 0; i--)
            {
                // only check elements in use
                if (elementInst[i].inUse == true)
                {
                    // on a miniboss only check turret elements for ship hit (not engine and wings etc)
                    if ((isMiniBoss == false) || 
                        (
                            (elementInst[i].turretConnect1 == -1) 
                            && 
                            (elementInst[i].turretConnect2 == -1) 
                            && 
                            (elementInst[i].wingConnect1 == -1) 
                            && 
                            (elementInst[i].wingConnect2 == -1)
                        ))
                    {
                        // quick bounding test
                        miscDp = elementInst[i].drawPos;
                        // Slots are scanned from the top down and the first hit ends the search. A
                        // wing whose turret links have all been cleared counts as a leaf and can
                        // then be hit on a boss.
                        bound = elementInst[i].screenSize;
                        if ((miscDp.X - bound < missilePos.X) && 
                            (miscDp.X + bound > missilePos.X) && 
                            (miscDp.Y - bound < missilePos.Y) && 
                            (miscDp.Y + bound > missilePos.Y))
                        {
                            // hit
                            if (shipType == EshipType.BullDog)
                            {
                                vel.X *= 0.97f;
                                vel.Y *= 0.97f;
                                if (game.rand.Next(20) == 1)
                                {
                                    game.effectMgr.debris(pos, vel, 20, false);
                                }
                            }

                            // miniboss health is split between all of its turrtet elements
                            if ((isMiniBoss == true) && (i != 0))
                            {
                                // Example: a hit of 10 on a MiniBoss turret adds 0.35, so about
                                // 286 such hits break it. The broken part is unlinked and freed,
                                // and its parent can then become a leaf.
                                elementInst[i].damage += (damage * this.getShipStrength());
                                elementInst[i].flash = 0.5f;
                                if (elementInst[i].damage >= 100.0f)
                                {
                                    for (int p = 0; p < 50; p++)
                                    {
                                        game.effectMgr.thrustExplo(elementInst[i].drawPos, (float)(game.rand.NextDouble() * Math.PI * 2.0f));
                                    }
                                    game.vibeMgr.doKillRumble();
                                    game.audioMgr.playExplosion();
                                    game.effectMgr.debris(elementInst[i].drawPos, vel, bound * 1.1f, false);
                                    game.effectMgr.flash(elementInst[i].drawPos);
                                    this.disconnectElement(i);
                                    elementInst[i].inUse = false;
                                    
                                    if (shipType == EshipType.SuperBoss)
                                    {
                                        game.multiplierMgr.addPickUp(elementInst[i].drawPos, pickupType.multiplier, false);
                                    }
                                }
                            }
                            else
                            {
                                // On a boss, slot 0 only passes the leaf filter once every wing
                                // and nose turret is unlinked, so the boss dies only after all its
                                // attached parts are destroyed.
                                elementInst[0].damage += (damage * this.getShipStrength());
                                if (elementInst[0].damage >= 100.0f)
                                {
                                    this.killShip();

                                    // Hits above 100 damage add an extra explosion sound.
                                    if (damage > 100.0f)
                                    {
                                        this.game.audioMgr.playExplosion();
                                    }
                                }
                            }
                            
                            // Hits on a boss make 2 small particles and, 1 time in 60, debris at
                            // the part; other ships make one particle at the hit point.
                            if (isMiniBoss == true)
                            {
                                // smaller partical count for hits on a miniboss
                                if (game.rand.Next(60) == 1)
                                {
                                    game.effectMgr.debris(elementInst[i].drawPos, vel, bound, false);
                                }
                                for (int k = 0; k < 2; k++)
                                {
                                    this.game.effectMgr.thrustExplo(missilePos, (float)(game.rand.NextDouble() * 6.2f));
                                }
                            }
                            else
                            {
                                this.game.effectMgr.thrustExplo(missilePos, (float)(game.rand.NextDouble() * 6.2f));
                            }
                            
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Clears every link in any live part that points at idx, so the freed slot is no longer
        /// reached through the tree. The slot's own outgoing links stay as they are.
        /// </summary>
        private void disconnectElement(int idx) {
            for (int i=0; i<MaxElementsInst; i++)
            {
                if (elementInst[i].inUse == true)
                {
                    if (elementInst[i].turretConnect1 == idx) 
                        elementInst[i].turretConnect1 = -1;
                    if (elementInst[i].turretConnect2 == idx) 
                        elementInst[i].turretConnect2 = -1;
                    if (elementInst[i].wingConnect1 == idx) 
                        elementInst[i].wingConnect1 = -1;
                    if (elementInst[i].wingConnect2 == idx) 
                        elementInst[i].wingConnect2 = -1;
                }
            }
        }
        
        public void doSuperBomb()
        {
            int numParticals = 100;
            
            // Fires SuperBomb2 shots every 0.02 radians around a full circle, 315 shots, all
            // credited to id 0 whichever player used the bomb.
            for (float ang = 0; ang < (float)Math.PI * 2.0f; ang += 0.02f)
            {
                game.missileMgr.fireMissile(EMissleType.SuperBomb2, pos, ang, 0);
            }
            for (int p = 0; p < numParticals; p++)
            {
                this.game.effectMgr.thrustExplo(pos, (float)(game.rand.NextDouble() * 6.2f));
            }

            game.vibeMgr.doKillRumble();
            if (this.game.gameMode != EgameMode.MainMenu)
            {
                game.audioMgr.playBigExplosion();
                game.audioMgr.playBigExplosion();
                game.audioMgr.playExplosion();
            }
            // Clears enemy blob shots, then adds motion blur and screen shake centred on the ship.
            game.missileMgr.removeAIBlobs();

            game.doMotionBlur(pos, 0.2f);
            game.doScreenShake(1.5f);
        }
        public void doDeathSuperBomb()
        {
            int numParticals;
            float ang;
            Vector2 tmp = Vector2.Zero;

            for (ang = 0; ang < (float)Math.PI * 2.0f; ang += 0.02f)
            {
                // Same ring as doSuperBomb, but each shot gets an extra random value between 0.3
                // and 2.3. The particles are thrustDebris with random directions in -0.5..0.5 per
                // axis.
                game.missileMgr.fireMissile(EMissleType.SuperBomb2, pos, ang, 0, 0.3f + (float)game.rand.NextDouble() * 2.0f);
            }
            numParticals = 100;
            for (int p = 0; p < numParticals; p++)
            {
                tmp.X = (float)game.rand.NextDouble() - 0.5f;
                tmp.Y = (float)game.rand.NextDouble() - 0.5f;
                this.game.effectMgr.thrustDebris(pos, tmp);
            }

            game.vibeMgr.doKillRumble();
            if (this.game.gameMode != EgameMode.MainMenu)
            {
                game.audioMgr.playBigExplosion();
                game.audioMgr.playBigExplosion();
                game.audioMgr.playExplosion();
            }
            game.missileMgr.removeAIBlobs();

            game.doMotionBlur(pos, 0.2f);
            game.doScreenShake(1.5f);
        }
        
        private void processMiniBossFiring()
        {
            float speed = 1.0f;
            
            // The timer advances by frame time, and on Insane by double for the super boss or 1.5
            // times for the mini boss. The mode lengths below are all in these timer units.
            bossModeTimer += game.frameTimeX;
            
            if (game.areBothPlayersDying() == true)
            {
                // While both players are dying the cycle is held in Waiting with the timer reset.
                bossModeTimer = 0.0f;
                bossMode = EbossMode.Waiting;
            }
            
            if (game.gameMgr.gameDifficulty == Edifficulty.Insane)
            {
                if (shipType == EshipType.SuperBoss)
                {
                    bossModeTimer += (game.frameTimeX * 1.0f);
                }
                else
                {
                    bossModeTimer += (game.frameTimeX * 0.5f);
                }
            }
            
            switch (bossMode)
            {
                // move into position
                case EbossMode.Entrance:
                    this.aimBossTurrets();
                    if (this.shipType == EshipType.SuperBoss)
                    {
                        // Turrets track from the start. The entrance lasts 2 timer seconds for the
                        // super boss and 4 for the mini boss.
                        speed = 2.0f;
                    }
                    else
                    {
                        speed = 4.0f;
                    }
                    if (bossModeTimer > speed)
                    {
                        bossModeTimer = 0.0f;
                        this.bossMode = EbossMode.Waiting;
                    }
                    break;
                    
                // wait until next attack
                case EbossMode.Waiting:
                    // Pause between attacks is 1.5, 1.2 or 1.0, and 0 on Insane, so on Insane the
                    // next attack starts as soon as the previous one ends.
                    float speed2 = 1.0f;
                    switch (game.gameMgr.gameDifficulty)
                    {
                        case Edifficulty.Easy:
                            speed2 = 1.5f;
                            break;
                        case Edifficulty.Medium:
                            speed2 = 1.2f;
                            break;
                        case Edifficulty.Hard:
                            speed2 = 1.0f;
                            break;
                        case Edifficulty.Insane:
                            speed2 = 0.0f;
                            break;
                    }
                    if (bossModeTimer > speed2)
                    {
                        // bossTurretNum is advanced before use, so the first attack uses
                        // bossTurret[1]. The next mode follows the kind of turret stored at that
                        // index.
                        bossTurretNum++;
                        if (this.shipType == EshipType.SuperBoss)
                        {
                            this.bossTurretNum %= 3;
                        }
                        else
                        {
                            this.bossTurretNum %= 2;
                        }
                        bossModeTimer = 0.0f;
                        switch (game.gameMgr.bossTurret[this.bossTurretNum])
                        {
                            case EshipElement.LaserTurret:
                                bossMode = EbossMode.TurretPreFire;
                                break;
                            case EshipElement.MissileTurret:
                                bossMode = EbossMode.MissileFire;
                                bossMissileTimer = 0.0f;
                                break;
                            case EshipElement.RadialMissleTurret:
                                bossMode = EbossMode.RadialMissileFire;
                                bossFiredSalvo = false;
                                break;
                            case EshipElement.SweepBlobTurret:
                                bossMode = EbossMode.SweepBlobFire;
                                bossMissileTimer = 0.0f;
                                if (this.shipType == EshipType.SuperBoss)
                                {
                                    bossFireAng = rot;
                                }
                                else
                                {
                                    // The mini boss sweep starts a quarter turn before its rot and
                                    // steps on from there. The super boss sweep instead uses each
                                    // turret's own aim; see fireSweepTurrets.
                                    bossFireAng = rot - (float)(Math.PI / 2.0f);
                                }
                                break;
                        }
                    }
                    this.aimBossTurrets();
                    break;
                 
                // prefire from boss turrets       
                case EbossMode.TurretPreFire:
                    // One timer second of warning effects before TurretFire.
                    if (bossModeTimer > 1.0f)
                    {
                        bossMode = EbossMode.TurretFire;
                        bossModeTimer = 0.0f;
                    }
                    this.aimBossTurrets();
                    this.preFireBossTurrets();
                    break;
                
                // fire boss turrets        
                case EbossMode.TurretFire:
                    // TurretFire does not re-aim, so the lines keep the aim set during pre-fire
                    // and fire every frame for 2 timer seconds.
                    if (bossModeTimer > 2.0f)
                    {
                        bossMode = EbossMode.Waiting;
                        bossModeTimer = 0.0f;
                    }
                    this.fireBossTurrets();
                    break;

                // missile salvo
                case EbossMode.MissileFire:
                    if (bossModeTimer > 3.0f)
                    {
                        bossMode = EbossMode.Waiting;
                        bossModeTimer = 0.0f;
                    }
                    this.aimBossTurrets();
                    this.fireBossMissileTurrets();
                    break;

                // radial missile salvo
                case EbossMode.RadialMissileFire:
                    if (bossModeTimer > 5.0f)
                    {
                        bossMode = EbossMode.Waiting;
                        bossModeTimer = 0.0f;
                    }
                    this.aimBossTurrets();
                    this.fireRadialMissileTurrets();
                    break;

                // blob sweep attack       
                case EbossMode.SweepBlobFire:
                    if (bossModeTimer > 3.0f)
                    {
                        bossMode = EbossMode.Waiting;
                        bossModeTimer = 0.0f;
                    }
                    this.aimBossTurrets();
                    this.fireSweepTurrets();
                    break;
            }
            
           
        }
        private void fireSweepTurrets()
        {
            bossMissileTimer += game.frameTimeX;
            // One volley every 0.3 seconds. Subtracting 0.3 instead of zeroing keeps the leftover
            // time, so the rate holds when frame times vary.
            if (bossMissileTimer < 0.3f)
            {
                return;
            }
            bossMissileTimer -= 0.3f;
            for (int i = 0; i < MaxElementsInst; i++)
            {
                if ((elementInst[i].inUse == true) &&
                    (elementInst[i].type == EshipElement.SweepBlobTurret))
                {
                    game.audioMgr.playBossBlobFire();
                    if (this.shipType == EshipType.SuperBoss)
                    {
                        game.missileMgr.fireMissile(EMissleType.AIBlob, elementInst[i].drawPos, elementInst[i].rot, id);
                    }
                    else
                    {
                        game.missileMgr.fireMissile(EMissleType.AIBlob, elementInst[i].drawPos, bossFireAng, id);
                    }
                }
            }
            // Moves the sweep on by about 0.63 radians after each volley; only the mini boss path
            // reads it.
            bossFireAng += 0.62831855f;
        }
        
        private void fireRadialMissileTurrets()
        {
            int idx;
            float ang;
            bool doneIt = false;
            
            // Launches once per RadialMissileFire entry; the Waiting step clears the latch when it
            // picks this mode.
            if (bossFiredSalvo == true)
            {
                return;
            }
            bossFiredSalvo = true;
            
            for (int i=0; i < MaxElementsInst; i++)
            {
                if ((elementInst[i].inUse == true) &&
                    (elementInst[i].type == EshipElement.RadialMissleTurret))
                {
                    if (doneIt == false)
                    {
                        doneIt = true;
                        game.audioMgr.playBossFireCircles();
                    }
                    // Twelve launches per turret, with ang from 0 to 330 in steps of 30 degrees.
                    // The mini boss sends them out as a ring of headings.
                    for (ang = 0; ang <= 330.0f; ang += 30.0f)
                    {
                        if (this.shipType == EshipType.SuperBoss)
                        {
                            // The slot index returned here is used to read back and rescale the
                            // new missile's velocity.
                            idx = game.shipMgr.createShip(
                                        EshipType.BossMissile2, false, 
                                        (int)elementInst[i].drawPos.X, 
                                        (int)elementInst[i].drawPos.Y, 
                                        -1, 
                                        elementInst[i].rot, 
                                        this.aimAtPlayer1);
                            // The new missile's velocity is read back and scaled. Scales range from
                            // 2.1 to 46.65, so the salvo streams out along one line at growing
                            // speeds.
                            Vector2 missileVel = game.shipMgr.ship[idx].getVel();
                            missileVel.X *= (2.1f + (ang * 0.135f));
                            missileVel.Y *= (2.1f + (ang * 0.135f));
                            game.shipMgr.ship[idx].setVel(missileVel);
                        }
                        else
                        {
                            game.shipMgr.createShip(EshipType.BossMissile2, false, 
                                    (int)elementInst[i].drawPos.X, 
                                    (int)elementInst[i].drawPos.Y, 
                                    -1, 
                                    MathHelper.ToRadians(ang),
                                    this.aimAtPlayer1);
                        }
                    }
                }
            }
        }
        private void fireBossMissileTurrets()
        {
            bool doneIt = false;            
            bossMissileTimer += game.frameTimeX;
            // Volleys come every 0.25 seconds, but none launch in the first timer second of
            // MissileFire. Each missile turret spawns a BossMissile along its aim, with one sound
            // per volley.
            if (bossMissileTimer < 0.25f)
            {
                return;
            }
            bossMissileTimer = 0.0f;
            if (bossModeTimer < 1.0f)
            {
                return;
            }
            
            for (int i = 0; i < MaxElementsInst; i++)
            {
                if ((elementInst[i].inUse == true) &&
                    (elementInst[i].type == EshipElement.MissileTurret))
                {
                    game.shipMgr.createShip(EshipType.BossMissile, false, 
                            (int)elementInst[i].drawPos.X, 
                            (int)elementInst[i].drawPos.Y, 
                            -1, 
                            elementInst[i].rot,
                            this.aimAtPlayer1);
                    if (doneIt == false)
                    {
                        this.game.audioMgr.playBossMissileFire();
                        doneIt = true;
                    }
                }
            }
        }
        private void fireBossTurrets()
        {
            for (int i = 0; i < MaxElementsInst; i++)
            {
                if ((elementInst[i].inUse == true) &&
                    (elementInst[i].type == EshipElement.LaserTurret))
                {
                    game.audioMgr.playBossLineFire();
                    // Super boss lasers fire a pair 0.085 radians either side of the aim. The
                    // sound plays once per laser turret on every call.
                    if (this.shipType == EshipType.SuperBoss)
                    {
                        game.missileMgr.fireMissile(EMissleType.BossTurretFire, elementInst[i].drawPos, elementInst[i].rot + 0.085f,id);
                        game.missileMgr.fireMissile(EMissleType.BossTurretFire, elementInst[i].drawPos, elementInst[i].rot - 0.085f,id);
                    }
                    else
                    {
                        game.missileMgr.fireMissile(EMissleType.BossTurretFire, elementInst[i].drawPos, elementInst[i].rot,id);
                    }
                }
            }
        }
        private void preFireBossTurrets()
        {
            for (int i = 0; i < MaxElementsInst; i++)
            {
                if ((elementInst[i].inUse == true) &&
                    (elementInst[i].type == EshipElement.LaserTurret))
                {
                    game.audioMgr.playBossPreLineFire();
                    // Warning effect along each laser turret's aim, shown on every TurretPreFire
                    // frame.
                    game.effectMgr.turretPreFire(elementInst[i].drawPos, elementInst[i].rot);
                }
            }
        }
        private void aimBossTurrets()
        {
            for (int i = 0; i < MaxElementsInst; i++)
            {
                if (elementInst[i].inUse == true)
                {
                    if ((elementInst[i].type == EshipElement.LaserTurret) ||
                        (elementInst[i].type == EshipElement.RadialMissleTurret) ||
                        (elementInst[i].type == EshipElement.SweepBlobTurret) ||
                        (elementInst[i].type == EshipElement.MissileTurret))
                    {
                        Vector2 relPos;
                        if ((game.coopMode == true) && (this.aimAtPlayer1 == true))
                        {
                            relPos = game.shipMgr.ship[1].pos - elementInst[i].drawPos;
                        }
                        else
                        {
                            relPos = game.shipMgr.ship[0].pos - elementInst[i].drawPos;
                        }

                        // Same angle maths as the ship's face-player step, but measured from the
                        // turret's last drawn position, closing 10 percent of the gap per frame.
                        float trgRot = (float)Math.Atan2((double)relPos.Y, (double)relPos.X);
                        
                        trgRot -= (float)(Math.PI / 2.0f);
                        float nRot = trgRot - elementInst[i].rot;

                        while (nRot > Math.PI){nRot -= (float)(Math.PI * 2.0f);}
                        while (nRot < -Math.PI){nRot += (float)(Math.PI * 2.0f);}

                        elementInst[i].rot += (float)(nRot * 0.1f);
                    }
                }
            }
        }
    }   
}

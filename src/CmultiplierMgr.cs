/*
 * Tracks the score multiplier and a pool of fifty floating pickups for one or two ships. process
 * runs once per frame: it decays the on-screen pulse, awards multiplier steps for holding fire
 * (dareDevilTimer) and for surviving (survivorTimer) in sizes set by game.gameMgr.rank, and moves,
 * collects and expires pickups. Collected pickups raise the multiplier, add super bombs, or count
 * toward five power and five volume pickups, and volume pickups also set MediaPlayer.Volume.
 * Holding all ten turns on the BEAT HAZARD state; playerDied strips the counts and scatters part
 * of them back as multiplier pickups.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace AudioGame
{
    public class CmultiplierMgr
    {
        public const int MaxVolPickups = 5;
        public const int MaxPowPickups = 5;

        /// <summary>
        /// Pool size; slots are reused in ring order through pickUpIdx and are never reallocated
        /// after construction.
        /// </summary>
        const int numPickUps = 50;

        Game1 game = null;

        int multiplier = 1;
        float dareDevilTimer = 0.0f;
        float survivorTimer = 0.0f;
        /// <summary>
        /// Display scale factor, set to 3 whenever the multiplier changes and decayed back to 1 in
        /// process.
        /// </summary>
        float pulse = 1.0f;

        CpickUp[] pickup = new CpickUp[numPickUps];

        int numVolPickups = 0;
        int numPowPickups = 0;
        /// <summary>
        /// True only while both pickup counts are at their maximum; checkBeatHazard recomputes it.
        /// </summary>
        public bool isBeatHazard = false;

        /// <summary>
        /// Index of the most recently filled slot; it advances before each spawn, so the first
        /// spawn uses slot 1.
        /// </summary>
        int pickUpIdx = 0;
        /// <summary>
        /// Blink clock for expiring pickups; draw cycles it from 0.2 down to 0.
        /// </summary>
        float flash = 0.0f;

        public CmultiplierMgr(Game1 gamePtr)
        {
            game = gamePtr;

            //setup our array of pickups to say they are not in use
            for (int p = 0; p < numPickUps; p++)
            {
                pickup[p] = new CpickUp();
                pickup[p].inUse = false;
            }
        }

        public void loadContent(Microsoft.Xna.Framework.Content.ContentManager content)
        {
        }

        public void process(){

            if (pulse > 1.0f)
            {
                // Decaying by 1% per call, a pulse of 3 returns to 1 after about 110 calls.
                pulse *= 0.99f;
                if (pulse < 1.0f)
                {
                    pulse = 1.0f;
                }
            }

            // Both timers run before pickups move, so a timer bonus and a collected pickup can
            // both add to the multiplier in the same frame.
            processNoFireTimer();
            processSurvivorTimer();
            processPickUps();
        }

        public int getMultiplier() { return multiplier; }

        public float getPulse() { return pulse; }

        /// <summary>
        /// Sets the starting multiplier by rank: 24 and up gives 20, 20 to 23 gives 15, 16 to 19
        /// gives 10, 12 to 15 gives 5, and lower ranks give 1.
        /// </summary>
        public void resetMultiplier()
        {
            //we are always starting with some multiplier now.
            if (game.gameMgr.rank >= 24)
            {
                multiplier = 20;
            }
            else if (game.gameMgr.rank >= 20)
            {
                multiplier = 15;
            }
            else if (game.gameMgr.rank >= 16)
            {
                multiplier = 10;
            }
            else if (game.gameMgr.rank >= 12)
            {
                multiplier = 5;
            }
            else
            {
                multiplier = 1;
            }
           
            // Also clears both bonus timers, the pickup counts and every pickup slot, so a reset
            // ends BEAT HAZARD without checkBeatHazard's stamp effect.
            dareDevilTimer = 0.0f;
            survivorTimer = 0.0f;

            numVolPickups = 0;
            numPowPickups = 0;
            isBeatHazard = false;

            foreach (CpickUp pu in pickup)
            {
                pu.inUse = false;
            }
        }

        public void decMultiplier()
        {
            // The penalty depends on rank: exactly 26 loses 5, other ranks from 23 lose 6, 19 to
            // 22 lose 7, 8 to 18 lose 8, and below 8 lose 10. For example, 12 at rank 10 becomes
            // 4, and 5 at rank 3 would become -5, so it is clamped to 1.
            pulse = 3.0f;

            if (game.gameMgr.rank == 26)
            {
                multiplier -= 5;
            }
            else if (game.gameMgr.rank >= 23)
            {
                multiplier -= 6;
            }
            else if (game.gameMgr.rank >= 19)
            {
                multiplier -= 7;
            }
            else if (game.gameMgr.rank >= 8)
            {
                multiplier -= 8;
            }
            else
            {
                multiplier -= 10;
            }

            multiplier = Math.Max(1, multiplier);//don't go below 1

            // Losing multiplier restarts both bonus clocks, so a hit also throws away progress
            // toward the next timer award.
            dareDevilTimer = 0.0f;
            survivorTimer = 0.0f;
        }

        public void incMultiplier()
        {
            multiplier += 1;
            pulse = 3.0f;

            // Checked on every step, so each increment at 100 or above calls the achievement
            // setter again.
            if (multiplier >= 100)
            {
                game.achievementMgr.setTimes100Mul();
            }
        }

        public void clearDareDevilTimer(){

            dareDevilTimer = 0.0f;

        }

        public float getDareDevilTimer() { return dareDevilTimer; }
        public float getSurvivorTimer() { return survivorTimer; }

        private void processSurvivorTimer()
        {
            // While a player is dying or the song is over, the timer pauses instead of resetting.
            if (game.isEitherPlayersDying() || game.music.songFinished())
                return;

            survivorTimer += game.frameTimeX;

            // Once the timer passes 30 units of frameTimeX, a rank-based number of single steps is
            // added; rank 12, for example, adds 3. The timer then restarts from zero and drops any
            // overshoot.
            if (survivorTimer > 30)
            {
                int numToInc;
              
                if (game.gameMgr.rank >= 17)
                {
                    numToInc = 5;
                }
                else if (game.gameMgr.rank >= 13)
                {
                    numToInc = 4;
                }
                else if (game.gameMgr.rank >= 11)
                {
                    numToInc = 3;
                }
                else if (game.gameMgr.rank >= 2)
                {
                    numToInc = 2;
                }
                else
                {
                    numToInc = 1;
                }
                
                for (int l = 0; l < numToInc; l++)
                {
                    incMultiplier();
                }

                survivorTimer = 0.0f;
            }
        }

        private void processNoFireTimer()
        {
            // A right stick whose squared length is above 0.1 (a length of about 0.32) counts as
            // firing and clears the timer; in coop, both sticks must be idle for the timer to run.
            if (!game.coopMode)
            {
                if (!(game.padState[0].ThumbSticks.Right.LengthSquared() > 0.1f) && !game.isEitherPlayersDying() && !game.music.songFinished())
                {
                    dareDevilTimer += game.frameTimeX;
                }
                else
                {
                    dareDevilTimer = 0.0f;
                }
            }
            else
            {
                if (game.padState[0].ThumbSticks.Right.LengthSquared() <= 0.1f &&
                    game.padState[1].ThumbSticks.Right.LengthSquared() <= 0.1f &&
                    !game.isEitherPlayersDying() && !game.music.songFinished())
                {
                    dareDevilTimer += game.frameTimeX;
                }
                else
                {
                    dareDevilTimer = 0.0f;
                }
            }

            // Five units of idling earn 1 to 5 steps depending on rank; ranks 7 to 13, for
            // example, earn 3. Each step calls incMultiplier, so each one also sets the pulse and
            // runs the 100 check.
            if (dareDevilTimer > 5.0f)
            {
                int numToInc;
                
                if (game.gameMgr.rank >= 18)
                {
                    numToInc = 5;
                }
                else if (game.gameMgr.rank >= 14)
                {
                    numToInc = 4;
                }
                else if (game.gameMgr.rank >= 7)
                {
                    numToInc = 3;
                }
                else if (game.gameMgr.rank >= 1)
                {
                    numToInc = 2;
                }
                else
                {
                    numToInc = 1;
                }
                
                for (int l = 0; l < numToInc; l++)
                {
                    incMultiplier();
                }

                dareDevilTimer = 0.0f;
                game.achievementMgr.checkDareDevil();

            }
        }

        public void addPickUp(Vector2 pos, pickupType type, bool overRideAmount)
        {
            // The early exit below skips the spawn only when all of these hold: the type is not a
            // super bomb, there is no override, no player is dying, and more than three pickups
            // are active.
            bool bob = false;
            int p;

            //don't spawn power ups if the player is dying
            //or our display is too busy
            if (type != pickupType.superBomb && !overRideAmount && !game.isEitherPlayersDying() && numActivePickups() > 3)
                return;

            // Takes the next slot in ring order whether or not it is free, so with all fifty
            // active, the slot filled longest ago is overwritten.
            pickUpIdx = (pickUpIdx + 1) % numPickUps;

            p = pickUpIdx;

            pickup[p].inUse = true;
            pickup[p].type = type;
            pickup[p].pos = pos;

            //random multiplier selection
            if (type == pickupType.multiplier)
            {
                // Re-rolls until the type is allowed: power or volume is rejected once its count
                // is at five, while multiplier is always accepted, so the loop ends. A multiplier
                // request therefore becomes each of the three types with equal odds per roll.
                do
                {
                    bob = false;

                    int i = game.rand.Next(3);

                    switch (i)
                    {
                        case 0:
                            pickup[p].type = pickupType.multiplier;
                            break;
                        case 1:
                            pickup[p].type = pickupType.powPickup;
                            break;
                        case 2:
                            pickup[p].type = pickupType.volPickup;
                            break;
                    }

                    if (numPowPickups == MaxPowPickups && pickup[p].type == pickupType.powPickup)
                    {
                        bob = true;
                    }

                    if (numVolPickups == MaxVolPickups && pickup[p].type == pickupType.volPickup)
                    {
                        bob = true;
                    }

                } while (bob == true);

                pickup[p].timer = 7.5f;
                pickup[p].vel.X = (float)game.rand.NextDouble() - 0.5f;
                pickup[p].vel.Y = (float)game.rand.NextDouble() - 0.5f;
            }
            else if (type == pickupType.superBomb)
            {
                // Super bombs last twice as long as other pickups and fall straight down at 1.5
                // per frame.
                pickup[p].timer = 15.0f;
                pickup[p].vel.X = 0.0f;
                pickup[p].vel.Y = 1.5f;
            }
            else
            {
                pickup[p].timer = 7.5f;
                pickup[p].vel.X = (float)game.rand.NextDouble() - 0.5f;
                pickup[p].vel.Y = (float)game.rand.NextDouble() - 0.5f;
            }

            //make sure the pickup is not directly off screen
            if (pickup[p].pos.X > 640.0f && pickup[p].vel.X > 0.0f)
            {
                // Each velocity component is flipped to point toward the screen centre (640, 360);
                // for example, a pickup at X 900 moving +0.3 turns to -0.3.
                pickup[p].vel.X *= -1.0f;
            }

            if (pickup[p].pos.Y > 360.0f && pickup[p].vel.Y > 0.0f)
            {
                pickup[p].vel.Y *= -1.0f;
            }


            if (pickup[p].pos.X < 640.0f && pickup[p].vel.X < 0.0f)
            {
                pickup[p].vel.X *= -1.0f;
            }

            if (pickup[p].pos.Y < 360.0f && pickup[p].vel.Y < 0.0f)
            {
                pickup[p].vel.Y *= -1.0f;
            }
        }

        /// <summary>
        /// Spawns with no crowding check and keeps the given type as is, always with a 7.5 lifetime
        /// and the same centre-facing velocity rule as addPickUp.
        /// </summary>
        public void reallyAddPickUp(Vector2 pos, pickupType type){

            pickUpIdx = (pickUpIdx + 1) % numPickUps;

            int p = pickUpIdx;

            pickup[p].inUse = true;
            pickup[p].type = type;
            pickup[p].pos = pos;
            pickup[p].timer = 7.5f;
            pickup[p].vel.X = (float)game.rand.NextDouble()-0.5f;
            pickup[p].vel.Y = (float)game.rand.NextDouble()-0.5f;

             //make sure the pickup is not directly off screen
            if (pickup[p].pos.X > 640 && pickup[p].vel.X > 0)
            {
                pickup[p].vel.X *= -1;
            }

            if (pickup[p].pos.Y > 360 && pickup[p].vel.Y > 0)
            {
                pickup[p].vel.Y *= -1;
            }


            if (pickup[p].pos.X < 640 && pickup[p].vel.X < 0)
            {
                pickup[p].vel.X *= -1;
            }

            if (pickup[p].pos.Y < 360 && pickup[p].vel.Y < 0)
            {
                pickup[p].vel.Y *= -1;
            }
        }

        public void draw()
        {
            // draw advances the blink clock itself, so the blink rate follows draw calls.
            flash -= game.frameTimeX;

            if (flash < 0.0f)
            {
                flash = 0.2f;
            }

            Microsoft.Xna.Framework.Color color;
            Esprite sprite = Esprite.Multiplier;

            foreach (CpickUp p in pickup)
            {
                if (p.inUse)
                {
                    // In its last 1.0 of life, a pickup is drawn only while flash is between 0.1
                    // and 0.2, so it blinks on a 0.2 cycle.
                    if (p.timer < 1.0f)
                    {
                        if (flash < 0.1f)
                        {
                            continue;
                        }
                    }

                    // Unless a player is invincible, five music-coloured flares with random
                    // rotation and size surround each pickup; they draw from game.rand, so drawing
                    // consumes numbers from the generator that spawning also uses.
                    if (!game.isEitherPlayerInvincible())
                    {
                        for (int l = 0; l < 5; l++)
                        {
                            float rr = (float)game.rand.NextDouble()*6;

                            float ro = 0.6f + rr;
                            if ((l%2)==1)
                                ro = -ro;

                            float r = 0.05f + game.music.getSamplePower(l * 20) + rr;
                            color = game.music.getFreqPowerColor(l * 20, 2);
                            color.A = 100;

                            game.spriteDraw(game.sprSheetTex, p.pos, color, ro, r * 0.8f, false, l == 0 , 35, Esprite.flare);
                        }
                    }

                    sprite = Esprite.Multiplier;
                    color = game.colWhite;

                    switch(p.type){
                        case(pickupType.multiplier):        sprite = Esprite.Multiplier;   break;  
                        case(pickupType.superBomb):         sprite = Esprite.BombPickup;   break;
                        case(pickupType.powPickup):         sprite = Esprite.PowPickup;    break;
                        case(pickupType.volPickup):         sprite = Esprite.VolPickup;    break;
                    }

                    // Multiplier pickups draw at 0.4 scale and other types at 0.5.
                    if(p.type == pickupType.multiplier){

                        game.spriteDraw(game.sprSheetTex, p.pos, color, 0.0f, 0.4f, false, false, 0, sprite);

                    }
                    else{

                        game.spriteDraw(game.sprSheetTex, p.pos, color, 0.0f, 0.5f, false, false, 0, sprite);
                 
                    }

                   
                }


            }
        }

        private void processPickUps()
        {
            Vector2 shipPos = game.shipMgr.ship[0].getPos(); 

            Vector2 p2ShipPos = Vector2.Zero;

            bool gotMul = false;

            if (game.coopMode == true)
            {
                p2ShipPos = game.shipMgr.ship[1].getPos(); 
            }

            foreach (CpickUp p in pickup)
            {
                if (p.inUse)
                {
                    gotMul = false;

                    Vector2 disV = p.pos - shipPos;

                    // 1600 is 40 squared, so a living ship within 40 pixels collects the pickup;
                    // in coop, either ship can.
                    if (disV.LengthSquared() < 1600)
                    {
                        if (game.shipMgr.ship[0].isDying == false)
                        {
                            gotMul = true;
                        }
                    }

                    if (game.coopMode == true)
                    {
                        disV = p.pos - p2ShipPos;

                        if (disV.LengthSquared() < 1600)
                        {
                           
                            if (game.shipMgr.ship[1].isDying == false)
                            {
                                gotMul = true;
                            }
                        }
                    }


               

                    if (gotMul)
                    {
                        game.audioMgr.playBackWoosh();
                        game.effectMgr.ring(p.pos);

                        switch (p.type)
                        {
                            case pickupType.multiplier:
                                game.multiplierMgr.incMultiplier();
                                break;

                            case pickupType.superBomb:
                                game.gameMgr.numSuperBombs += 1;
                                break;

                            case pickupType.powPickup:
                                pickupPow();
                                break;

                            case pickupType.volPickup:
                                pickupVol();
                                break;
                        }

                        // Setting life to zero makes the decrement below push the timer negative
                        // whenever frameTimeX is positive, so the slot is freed in this same pass.
                        p.timer = 0.0f;//disappear
                    }

                    p.pos.X += p.vel.X;
                    p.pos.Y += p.vel.Y;

                    p.timer -= game.frameTimeX;

                    if (p.timer < 0.0f)
                    {
                        p.inUse = false;
                    }
                }
            }
        }

        private void pickupVol()
        {
            // Volume pickups beyond the maximum are collected with no effect.
            if (numVolPickups < MaxVolPickups)
            {
                numVolPickups++;

                // Volume rises by 0.14 per pickup from a 0.3 base, so one pickup gives 0.44 and
                // five give 1.0, times masterVolume.
                MediaPlayer.Volume = (game.masterVolume * ((0.3f + ((float)numVolPickups * 0.14f))));

                game.colourMgr.createNewColours();

                game.HUDMgr.volUpTimer = 1.0f;

                checkBeatHazard();
            }
        }

        private void pickupPow()
        {
            if (numPowPickups < MaxPowPickups)
            {
                numPowPickups++;
                game.HUDMgr.powUpTimer = 1.0f;
                checkBeatHazard();
            }

        }

        private void checkBeatHazard()
        {
            // Remembering the old state limits the stamp effect to the moment BEAT HAZARD turns
            // on.
            bool lastBeatHazard = isBeatHazard;

            if (numPowPickups == MaxPowPickups && numVolPickups == MaxVolPickups)
            {
                isBeatHazard = true;
            }
            else
            {
                isBeatHazard = false;
            }

            if (isBeatHazard == true && lastBeatHazard == false)
            {
                game.spotEffectMgr.doStampOutEffect("BEAT HAZARD", null, new Vector2(640, 720 - game.safeY), game.music.getFreqPowerColor(numPickUps, 0), 0.0f, 1.0f, 0.0f, false);
                game.spotEffectMgr.doStampOutEffect("BEAT HAZARD", null, new Vector2(640, 720 - game.safeY), game.music.getFreqPowerColor(numPickUps, 2), 0.0f, 1.0f, 0.1f, false);
            }
        }

        public void playerDied()
        {
            int o;

            // Counts are taken before the reset: 5 power and 3 volume give 8, and 0.6 of that
            // truncates to 4 multiplier pickups.
            int numMulToGive = numPowPickups + numVolPickups;

            //reset the pickups and see what deserves to be kept
            numVolPickups = 0;
            numPowPickups = 0;

            // High ranks keep two volume pickups from rank 22 and two power pickups from rank 25,
            // whatever was actually held.
            if (game.gameMgr.rank >= 22)
            {
                numVolPickups = 2;
                
            }
            if (game.gameMgr.rank >= 25)
            {
                numPowPickups = 2;
                
            }

            checkBeatHazard();

            numMulToGive = (int)((float)numMulToGive * 0.6f);

            //spawn multiplier pickups
            Vector2 popCords =  Vector2.Zero;

            popCords.X = 640;
            popCords.Y = 360;

            popCords.Y -= 200;

            // Pickups are stacked 50 pixels apart down the centre starting at Y 210, and the
            // override lets them spawn regardless of crowding.
            for (o = 0; o < numMulToGive; o++)
            {
                popCords.Y += 50;

                addPickUp(popCords, pickupType.multiplier, true);
            }

            // Reapplies the volume formula for the kept count; for example, two kept volume
            // pickups give 0.58 times masterVolume.
            MediaPlayer.Volume = (game.masterVolume * ((0.3f + ((float)numVolPickups * 0.14f))));

            game.colourMgr.createNewColours();
        }

        /// <summary>
        /// Outside play, this reports full, which keeps CbackgroundMgr's backdrop visible in menus.
        /// </summary>
        public int getNumVolPickups()
        {
            if (game.gameMode == EgameMode.Playing)
            {
                return numVolPickups;
            }
            else
            {
                return MaxVolPickups;
            }
        }

        public int getNumPowPickups()
        {
            if (game.gameMode == EgameMode.Playing)
            {
                return numPowPickups;
            }
            else
            {
                return MaxPowPickups;
            }
        }

        private int numActivePickups()
        {
            int i = 0;

            foreach (CpickUp pu in pickup)
            {
                if (pu.inUse)
                {
                    i += 1;
                }
            }

            return i;
        }

        public void addAsteroidPickUp(Vector2 pos)
        {
            // With no pickups on screen, a missing power pickup is guaranteed first, then a
            // missing volume pickup; otherwise a multiplier-type roll spawns one time in three.
            if (numActivePickups() == 0)
            {
                if (numPowPickups == 0)
                {
                    addPickUp(pos, pickupType.powPickup, false);
                    return;
                }
                else if (numVolPickups == 0)
                {
                    addPickUp(pos, pickupType.volPickup, false);
                    return;
                }
            }

            if (game.rand.Next(3) == 0)
	        {
                addPickUp(pos, pickupType.multiplier, false);
	        }

            
        }

        public void makeBeatHazard()
        {
            numPowPickups = MaxPowPickups;
            numVolPickups = MaxVolPickups;

            // Full volume matches the formula's value for five volume pickups (0.3 + 5 × 0.14 =
            // 1.0).
            MediaPlayer.Volume = (1.0f * game.masterVolume);

            checkBeatHazard();
        }
    }
}

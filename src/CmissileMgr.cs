/*
 * Runs a fixed pool of 900 Cmissile objects that are reused rather than allocated. fireMissile
 * takes a slot from getFreeMissileIdx, which scans from a roving index. process() and the draw
 * methods visit only slots marked inUse. AI blobs are drawn in their own pass, which also records
 * how many there are for drawBlobMarker.
 */
using Microsoft.Xna.Framework.Input;
using SpriteSheetRuntime;

namespace AudioGame
{
    public class CmissileMgr
    {
        /// <summary>
        /// Pool size; once every slot is in use, new shots overwrite existing ones.
        /// </summary>
        const int NumMissiles = 900;

        // global game ptr instantiated on Pre-Init (before game constructor included)
        Game1 game;

        /// <summary>
        /// Last slot handed out; the next search for a free slot starts here.
        /// </summary>
        int missileIdx; // index into the "bank", roving pointer

        public Esprite[] spriteType = new Esprite[(int)EMissleType.NumTypes];

        int numAiBlobs; // num blobs on screen, set and used with draw specificly so funcs so can draw blobs seperatly and underneath other missiles

        Cmissile[] missile = new Cmissile[NumMissiles];

        /// <summary>
        /// All 900 missiles are created up front and marked unused.
        /// </summary>
        public CmissileMgr(Game1 gamePtr)
        {
            game = gamePtr;

            for (int idx = 0; idx < NumMissiles; idx++)
            {
                missile[idx] = new Cmissile(game);
                missile[idx].inUse = false;
            }
        }

        public void reset()
        {
            foreach (Cmissile msl in missile)
            {
                msl.inUse = false;
            }
        }

        public void loadContent(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            spriteType[(int)EMissleType.Laser] = Esprite.photon3;
            spriteType[(int)EMissleType.Missile] = Esprite.photon3;
            spriteType[(int)EMissleType.Flare] = Esprite.preFire;
            spriteType[(int)EMissleType.AIBlob] = Esprite.photon3;
            spriteType[(int)EMissleType.SuperBomb] = Esprite.photon3;
            spriteType[(int)EMissleType.SuperBomb2] = Esprite.photon2;
            spriteType[(int)EMissleType.BossTurretFire] = Esprite.bossTurretFire;
        }


        /// <summary>
        /// Each active missile gets its slot index passed into process.
        /// </summary>
        public void process()
        {
            int idx = 0;
            foreach (Cmissile msl in missile)
            {
                if (msl.inUse)
                {
                    msl.process(idx);
                }
                idx++;
            }
        }

        /// <summary>
        /// Call with true to draw only AI blobs and count them, and with false to draw every other
        /// type. Only the true pass resets and sets numAiBlobs.
        /// </summary>
        public void draw(bool drawAIBlobs)
        {
            if (drawAIBlobs)
            {
                numAiBlobs = 0;
            }
            
            int idx = 0;
            foreach (Cmissile msl in missile)
            {
                if (msl.inUse)
                {
                    if (msl.getType() == EMissleType.AIBlob)
                    {
                        if (drawAIBlobs)
                        {
                            numAiBlobs++;
                            msl.draw(idx);
                        }
                    }
                    else if (!drawAIBlobs)
                    {
                        msl.draw(idx);
                    }
                }
                idx++;
            }
        }

        /// <summary>
        /// Uses the count from the last draw(true) to stop after the last blob, so draw(true) has
        /// to run first in the same frame.
        /// </summary>
        public void drawBlobMarker()
        {
            if (numAiBlobs == 0) { return; }

            foreach (Cmissile msl in missile)
            {
                if (msl.inUse && msl.getType() == EMissleType.AIBlob)
                {
                    msl.drawBlob();

                    numAiBlobs--;
                    if (numAiBlobs == 0) { break; }

                }
            }
        }

        public void draw()
        {
            int idx = 0;
            foreach (Cmissile msl in missile)
            {
                if (msl.inUse)
                {
                    msl.draw(idx);
                }
                idx++;
            }
        }

        // used in Cgame::addGameOverMsg() to add points for getting dead
        public int getNumAiMissiles()
        {
            // Only blobs in flight count; idle slots keep the type they last held.
            int cnt = 0;
            foreach (Cmissile msl in missile)
            {
                if (msl.inUse && msl.getType() == EMissleType.AIBlob) { cnt++; }
            }
            return cnt;
        }

        /// <summary>
        /// No missile is fired once the game is over.
        /// </summary>
        public void fireMissile(EMissleType type, Microsoft.Xna.Framework.Vector2 pos, float ang, int firedFromId)
        {
            if (game.gameMgr.isGameOver()) { return; } // fix the stuck missile bug

            missileIdx = getFreeMissileIdx();
            missile[missileIdx].fire(type, pos, ang, firedFromId);
        }

        public void fireMissile(EMissleType type, Microsoft.Xna.Framework.Vector2 pos, float ang, int firedFromId, float vel)
        {
            if (game.gameMgr.isGameOver()) { return; } // fix the stuck missile bug

            missileIdx = getFreeMissileIdx();
            missile[missileIdx].fire(type, pos, ang, firedFromId);
            // The extra argument scales whatever velocity fire() set, for example 0.5 to halve it.
            missile[missileIdx].vel *= vel;
        }

        /// <summary>
        /// Clears every slot of AIBlob type, whether or not it is in use.
        /// </summary>
        public void removeAIBlobs()
        {
            foreach(Cmissile msl in missile)
            {
                if (msl.getType() == EMissleType.AIBlob)
                {
                    msl.inUse = false;
                }
            }
        }

        /// <summary>
        /// Returns the first free slot at or after missileIdx, wrapping around. Example: missileIdx
        /// 899 busy and slot 0 free gives 0. If all 900 slots are busy, it returns the slot after
        /// missileIdx, which is still in use.
        /// </summary>
        private int getFreeMissileIdx()
        {
            int idx = 0;

            // see if contig free
            int i = missileIdx;
            for (idx = 0; idx < NumMissiles; idx++)
            {
                if (!missile[i].inUse)
                {
                    missileIdx = i;
                    return missileIdx;
                }
                i = (i + 1) % NumMissiles;
            }

            // move roving ptr on
            missileIdx++;
            // The modulo wraps 899+1 back to 0.
            missileIdx = missileIdx % NumMissiles;
            return missileIdx;
        }


    }

}

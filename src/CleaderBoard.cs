/*
 * Holds a fixed table of twenty leaderboard entries. generateResults fills it with random scores
 * below 10,000,000, all under one shared tag, and getResult reads the entries back one at a time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace AudioGame
{
    public class CleaderBoard
    {
        public const int MaxResults = 20;

        Game1 game;

        SboardResult[] results = new SboardResult[MaxResults];

        public CleaderBoard(Game1 gamePtr)
	    {
            game = gamePtr;
	    }

        public void generateResults()
        {
            for (int r = 0; r < MaxResults; r++)
            {
                results[r].score = game.rand.Next(10000000);
                results[r].gamerTag = "Test Pilot";
            }
        }

        /// <summary>
        /// idx must be between 0 and MaxResults - 1; any other value throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void getResult(int idx, ref long score, ref string gamerTag)
        {
            score = results[idx].score;
            gamerTag = results[idx].gamerTag;
        }
    }
}

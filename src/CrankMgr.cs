using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Linq;

#if WINDOWS_PHONE
#endif

namespace AudioGame
{
#if WINDOWS
    using Color = Microsoft.Xna.Framework.Color;
#endif

    public class CrankMgr 
    {
        private Game1 game;
        public const int MaxRank = 27;
        Srank[] rankData = new Srank[MaxRank];

        public CrankMgr(Game1 gamePtr)
        {
            game = gamePtr;
            int idx;

            //percentage to make scores easer 
            float d = 0.4f;

            //setup score rank data
            idx = 0;

            rankData[idx++].value = (long)0;
            rankData[idx++].value = (long)100;
            rankData[idx++].value = (long)200;
            rankData[idx++].value = (long)500;
            rankData[idx++].value = (long)750;

            rankData[idx++].value = (long)1000;
            rankData[idx++].value = (long)1500;
            rankData[idx++].value = (long)2000;
            rankData[idx++].value = (long)2500;
            rankData[idx++].value = (long)3000;

            rankData[idx++].value = (long)4000;
            rankData[idx++].value = (long)5000;
            rankData[idx++].value = (long)6000;
            rankData[idx++].value = (long)7000;
            rankData[idx++].value = (long)8000;

            rankData[idx++].value = (long)10000;
            rankData[idx++].value = (long)12000;
            rankData[idx++].value = (long)14000;
            rankData[idx++].value = (long)16000;
            rankData[idx++].value = (long)18000;

            rankData[idx++].value = (long)20000;
            rankData[idx++].value = (long)25000;
            rankData[idx++].value = (long)30000;
            rankData[idx++].value = (long)35000;
            rankData[idx++].value = (long)40000;
            
            rankData[idx++].value = (long)45000;
            rankData[idx++].value = (long)50000;
                        

            idx = 0;
            while (idx < MaxRank)
            {
                rankData[idx].value = (int)(rankData[idx].value * d);
                rankData[idx].value *= 1000;
                ++idx;
            }
            

            //Level names
            idx = 0;
            rankData[idx++].title = strings.Rank00;
            rankData[idx++].title = strings.Rank01;
            rankData[idx++].title = strings.Rank02;
            rankData[idx++].title = strings.Rank03;
            rankData[idx++].title = strings.Rank04;
                
            rankData[idx++].title = strings.Rank05;
            rankData[idx++].title = strings.Rank06;
            rankData[idx++].title = strings.Rank07;
            rankData[idx++].title = strings.Rank08;
            rankData[idx++].title = strings.Rank09;

            rankData[idx++].title = strings.Rank10;
            rankData[idx++].title = strings.Rank11;
            rankData[idx++].title = strings.Rank12;
            rankData[idx++].title = strings.Rank13;
            rankData[idx++].title = strings.Rank14;

            rankData[idx++].title = strings.Rank15;
            rankData[idx++].title = strings.Rank16;
            rankData[idx++].title = strings.Rank17;
            rankData[idx++].title = strings.Rank18;
            rankData[idx++].title = strings.Rank19;
                
            rankData[idx++].title = strings.Rank20;
            rankData[idx++].title = strings.Rank21;
            rankData[idx++].title = strings.Rank22;
            rankData[idx++].title = strings.Rank23;
            rankData[idx++].title = strings.Rank24;
                
            rankData[idx++].title = strings.Rank25;
            rankData[idx++].title = strings.Rank26;
            
            idx = 0;
            rankData[idx++].reward = strings.RankAward00;
            rankData[idx++].reward = strings.RankAward01;
            rankData[idx++].reward = strings.RankAward02;
            rankData[idx++].reward = strings.RankAward03;
            rankData[idx++].reward = strings.RankAward04;
                
            rankData[idx++].reward = strings.RankAward05;
            rankData[idx++].reward = strings.RankAward06;
            rankData[idx++].reward = strings.RankAward07;
            rankData[idx++].reward = strings.RankAward08;
            rankData[idx++].reward = strings.RankAward09;

            rankData[idx++].reward = strings.RankAward10;
            rankData[idx++].reward = strings.RankAward11;
            rankData[idx++].reward = strings.RankAward12;
            rankData[idx++].reward = strings.RankAward13;
            rankData[idx++].reward = strings.RankAward14;

            rankData[idx++].reward = strings.RankAward15;
            rankData[idx++].reward = strings.RankAward16;
            rankData[idx++].reward = strings.RankAward17;
            rankData[idx++].reward = strings.RankAward18;
            rankData[idx++].reward = strings.RankAward19;
                
            rankData[idx++].reward = strings.RankAward20;
            rankData[idx++].reward = strings.RankAward21;
            rankData[idx++].reward = strings.RankAward22;
            rankData[idx++].reward = strings.RankAward23;
            rankData[idx++].reward = strings.RankAward24;
                
            rankData[idx++].reward = strings.RankAward25;
            rankData[idx++].reward = strings.RankAward26;

        }

        public void loadRankTextures(ContentManager content)
        {
            int idx = 0;
            rankData[idx++].texture = content.Load<Texture2D>("rank00");
            rankData[idx++].texture = content.Load<Texture2D>("rank01");
            rankData[idx++].texture = content.Load<Texture2D>("rank02");
            rankData[idx++].texture = content.Load<Texture2D>("rank03");
            rankData[idx++].texture = content.Load<Texture2D>("rank04");

            rankData[idx++].texture = content.Load<Texture2D>("rank05");
            rankData[idx++].texture = content.Load<Texture2D>("rank06");
            rankData[idx++].texture = content.Load<Texture2D>("rank07");
            rankData[idx++].texture = content.Load<Texture2D>("rank08");
            rankData[idx++].texture = content.Load<Texture2D>("rank09");

            rankData[idx++].texture = content.Load<Texture2D>("rank10");
            rankData[idx++].texture = content.Load<Texture2D>("rank11");
            rankData[idx++].texture = content.Load<Texture2D>("rank12");
            rankData[idx++].texture = content.Load<Texture2D>("rank13");
            rankData[idx++].texture = content.Load<Texture2D>("rank14");

            rankData[idx++].texture = content.Load<Texture2D>("rank15");
            rankData[idx++].texture = content.Load<Texture2D>("rank16");
            rankData[idx++].texture = content.Load<Texture2D>("rank17");
            rankData[idx++].texture = content.Load<Texture2D>("rank18");
            rankData[idx++].texture = content.Load<Texture2D>("rank19");
            
            rankData[idx++].texture = content.Load<Texture2D>("rank20");
            rankData[idx++].texture = content.Load<Texture2D>("rank21");
            rankData[idx++].texture = content.Load<Texture2D>("rank22");
            rankData[idx++].texture = content.Load<Texture2D>("rank23");
            rankData[idx++].texture = content.Load<Texture2D>("rank24");
            
            rankData[idx++].texture = content.Load<Texture2D>("rank25");
            rankData[idx++].texture = content.Load<Texture2D>("rank26");
            

        }

        public int getCurrentRank()
        {
            return getRank(game.statsMgr.getTotalPointsScored());            
        }

        public int getRank(long score)
        {
            int r;
            //get the first rank that we're bellow
            for (r = 0; r < MaxRank; r++)
            {
                if (rankData[r].value > score)
                {
                    return r - 1;
                }
            }

            //if we're at ultra rank then find out how much past that rank we've got.
            score -= rankData[26].value;
            score /= 5000000;
            score += 26;

            return (int)score;
        }
        public void getRankScores(int r, ref long startScore, ref long endScore)
        {
            if (r < 26)
            {
                startScore = rankData[r].value;
                endScore = rankData[r+1].value;
            }
            else
            {
                startScore = rankData[26].value;
                startScore = startScore + ((r-MaxRank+1) * 5000000);
                endScore = rankData[26].value;
                endScore = endScore + ((r - MaxRank + 2) * 5000000);
            }
        }
        
        public string getRankString(int r)
        {
            string str;
            if (r < MaxRank)
            {
                str = rankData[r].title;
            }
            else
            {
                str = rankData[26].title;
                str += " ";
                str += (r - MaxRank+1);
            }

            return str;
        }

        public string getRankRewardString(int r)
        {
            if (r < MaxRank)
            {
                return rankData[r].reward;
            }
            else
            {
                return "";
            }
        }

        public Texture2D getRankTexture(int r)
        {
            r = Math.Min(r, 26);
            return rankData[r].texture;
        }

    }
}

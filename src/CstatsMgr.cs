/*
 * Holds lifetime play statistics: time played, tracks and albums cleared, and total points. The
 * set methods write the counters directly and do no achievement checks. The increment methods
 * update a counter and then ask achievementMgr to grant or check the matching achievements.
 */
using SpriteSheetRuntime;


namespace AudioGame
{
    public class CstatsMgr
    {
        Game1 game;
        double timePlayed;
        int tracksCleared;
        int albumsCleared;
        long totalPointsScored;

        public double getTimePlayed()
        {
            return timePlayed;
        }
        public int getTracksCleared()
        {
            return tracksCleared;
        }

        public int getAlbumsClared()
        {
            return albumsCleared;
        }
        public long getTotalPointsScored()
        {
            return totalPointsScored;
        }

        public void setTimePlayed(double d )
        {
            timePlayed= d;
        }

        public void setTracksCleared(int n)
        {
            tracksCleared = n;
        }

        public void setAlbumsClared(int n) 
        {
            albumsCleared=n;
        }
        public void setTotalPointsScored(long n) 
        {
            totalPointsScored=n;
        }


        public CstatsMgr(Game1 gamePtr)
        {
            game = gamePtr;
            this.timePlayed = 0.0;
            this.tracksCleared = 0;
            this.albumsCleared = 0;
            this.totalPointsScored = 0;
        }

        public void incPointsScored(int n)
        {
            // Once the total passes 10,000,000, every later call sets the achievement again.
            totalPointsScored += n;
            if (totalPointsScored > 10000000)
                game.achievementMgr.setScore10Million();
        }

        public void incTracksCleared()
        {
            // Each cleared track re-runs the first-track, perfect-track and ten-minute-track
            // checks.
            tracksCleared++;
            game.achievementMgr.setFirstTrackCleared();
            game.achievementMgr.checkPerfectTrack();
            game.achievementMgr.check10minTrack();
        }

        public void incAlbumsCleared()
        {
            albumsCleared++;
            game.achievementMgr.setFirstAlbumCleared();
        }
        
        public void incTimePlayedByFrameRate()
        {
            // 36000 is 10 × 60 × 60, which matches the ten-hour achievement when frameTimeX is in
            // seconds.
            timePlayed += (double)game.frameTimeX;
            if (timePlayed > 36000.0)
                game.achievementMgr.set10HoursOfPlay();
        }
      


    }
}

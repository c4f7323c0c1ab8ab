/*
 * Drives music playback through the framework's MediaPlayer and MediaLibrary and turns its
 * visualization data into gain-adjusted levels for gameplay and effects. The constructor picks a
 * local-device library and, if present, a Windows Media Connect library from a PC. Each frame,
 * process samples the spectrum and waveform, runs slow automatic gain control, and starts a random
 * song after playback has stayed stopped in menu modes. Album and track lists are built into
 * albumInfo and trackInfo with saved scores, and playSong maps their local indices back to library
 * indices. Any exception while reading the library is handled by PCMediaLibraryLost, which
 * switches to the local library and raises an error screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace AudioGame
{
  public class Cmusic
  {
    public const string defaultAlbumName = "Beat Hazard Album";
    public const string defaultArtistName = "Various";
    private Game1 game;

    /// <summary>
    /// True while the PC library is the active source; PCMediaLibraryLost and selectXboxSource set
    /// it false.
    /// </summary>
    public bool PCMode;
    /// <summary>
    /// Once set, by PCMediaLibraryLost or by hasPCSource finding no albums, PC selection falls back
    /// to ml1.
    /// </summary>
    public bool PCLost;

    public MediaLibrary mediaLibrary;
    /// <summary>
    /// Library of the local-device media source; mediaLibrary starts out as this.
    /// </summary>
    private MediaLibrary ml1;
    /// <summary>
    /// Library of the Windows Media Connect source; null when the constructor found no such source.
    /// </summary>
    private MediaLibrary ml2;
    private ICollection<MediaSource> mediaSources;
    private VisualizationData visData;
    /// <summary>
    /// Gain-scaled spectrum from the previous frame, which the delta getters compare against the
    /// current frame.
    /// </summary>
    private float[] oldVisDataFreq = new float[256];
    public bool currFromMediaLibrary;
    public bool startedNewSong;
    /// <summary>
    /// Media indices address MediaLibrary albums and songs, while local indices address albumInfo
    /// and trackInfo.
    /// </summary>
    private int currMediaSong;
    private int currMediaAlbum;
    private int currLocalSong;
    public int currLocalAlbum;
    private float currDuration;
    private int currMagicNumber;
    private string currTitle;

    /// <summary>
    /// songFinished reports false while this countdown from one second is still positive after a
    /// song starts.
    /// </summary>
    private float startDelay;

    /// <summary>
    /// Titles for the ten built-in tracks, indexed the same way as game.song.
    /// </summary>
    public string[] defaultSongName = new string[10];

    public List<CalbumInfo> albumInfo = new List<CalbumInfo>();
    private List<CtrackInfo> trackInfo = new List<CtrackInfo>();
    private CalbumComparer albumCompare = new CalbumComparer();

    public string randomTrackTitle;
    /// <summary>
    /// The _f values scale spectrum bins and the _s values scale waveform samples. Each base drifts
    /// slowly and the working value is derived from it once per frame.
    /// </summary>
    public float agcBase_f;
    public float agc_f;
    public float agcBase_s;
    public float agc_s;

    MediaState mediaState;
    float timePlayed;
    float tmpLerp;
    /// <summary>
    /// Seconds that playback has stayed stopped in a mode that allows automatic song changes.
    /// </summary>
    float newSongTimer;

    public Cmusic( Game1 gamePtr )
    {
      game = gamePtr;
      startedNewSong = false;

      // get xbox music player source
      mediaSources = MediaSource.GetAvailableMediaSources();
      // If several sources share a type, the last one listed is kept.
      foreach ( MediaSource mediaSource in mediaSources )
      {
        // get xbox music player source
        if ( mediaSource.MediaSourceType == MediaSourceType.LocalDevice )
          ml1 = new MediaLibrary( mediaSource );
        // get from pc if present
        if ( mediaSource.MediaSourceType == MediaSourceType.WindowsMediaConnect )
          ml2 = new MediaLibrary( mediaSource );
      }
      // default to xbox music player
      mediaLibrary = ml1;
      PCMode = false;
      PCLost = false;

      visData = new VisualizationData();
      agc_f = 1.0f;
      agcBase_f = 1.0f;
      agc_s = 1.0f;
      agcBase_s = 1.0f;

      newSongTimer = 0;

      int i = 0;
      defaultSongName[i++] = "Beat Energy";
      defaultSongName[i++] = "Dancing On Air";
      defaultSongName[i++] = "Forward";
      defaultSongName[i++] = "Get Up";
      defaultSongName[i++] = "Kickin' It";
      defaultSongName[i++] = "Let Go";
      defaultSongName[i++] = "Piano Power";
      defaultSongName[i++] = "Rave Nation";
      defaultSongName[i++] = "Wave";
      defaultSongName[i++] = "Rhythm Power";
    }

    public void process()
    {
      // do not proceed if someone else has control over media player!
      if ( MediaPlayer.GameHasControl == false )
        return;

      // tmpLerp climbs by twice the frame time and wraps back to 0 past 1, about every half
      // second.
      tmpLerp += game.frameTimeX * 2;
      if ( tmpLerp > 1 )
        tmpLerp = 0;

      // startDelay only counts down while the game has media-player control, because of the early
      // return above.
      if ( startDelay > 0 )
        startDelay -= game.frameTimeX;

      // Snapshot must happen before GetVisualizationData overwrites visData, and it uses last
      // frame's gain, so deltas compare like with like.
      for ( int i = 0; i < 256; ++i )
        oldVisDataFreq[i] = visData.Frequencies[i] * agc_f;
      MediaPlayer.GetVisualizationData( visData );
      mediaState = MediaPlayer.State;
      timePlayed = (float)MediaPlayer.PlayPosition.TotalSeconds;

      if ( game.gameMode != EgameMode.Paused )
      {
        // Frequency gain control uses bin 50 alone. A level under 0.6 nudges the base up by 0.0001
        // per frame, otherwise down by 0.00012, clamped to [1, 2.45]. The steps are per frame, not
        // scaled by frame time.
        float p50 = getFreqPower( 50 );
        if ( p50 < 0.6f )
          agcBase_f += 0.0001f;
        else
          agcBase_f -= 0.00012f;
        agcBase_f = Math.Min( 2.45f, agcBase_f );
        agcBase_f = Math.Max( 1, agcBase_f );

        agc_f = agcBase_f;
        agc_f = Math.Max( 1, agc_f );
        agc_f = Math.Min( 2.45f, agc_f );
        // Working gain is the base minus 0.07 plus 0.014 per power pickup; for example base 1.0
        // with 3 pickups gives 0.972.
        agc_f -= 0.07f;
        agc_f += game.multiplierMgr.getNumPowPickups() * 0.014f;
      }

      if ( game.gameMode != EgameMode.Paused )
      {
        // Sample gain control keys off the loudest absolute sample in bins 0 to 254, with a 0.9
        // threshold and a [1, 5.45] clamp.
        float ps0to255 = getSamplePower( 0, 255 );
        if ( ps0to255 < 0.9f )
          agcBase_s += 0.0003f;
        else
          agcBase_s -= 0.00036f;
        agcBase_s = Math.Min( 5.45f, agcBase_s );
        agcBase_s = Math.Max( 1, agcBase_s );

        agc_s = agcBase_s;
        agc_s = Math.Max( 1, agc_s );
        agc_s = Math.Min( 5.45f, agc_s );
        agc_s -= 0.07f;
        agc_s += game.multiplierMgr.getNumPowPickups() * 0.014f;
      }

      // In menu-type modes a song stopped for over a second is replaced by a random one; in any
      // listed mode, or while playing, the timer resets.
      if ( mediaState == MediaState.Stopped &&
           game.gameMode != EgameMode.Playing &&
           game.gameMode != EgameMode.Paused &&
           game.gameMode != EgameMode.MivaVex &&
           game.gameMode != EgameMode.Intro &&
           game.gameMode != EgameMode.SelectMusicPC )
      {
        newSongTimer += game.frameTimeX;
        if ( newSongTimer > 1 )
        {
          newSongTimer = 0;
          playRandomSong();
          return;
        }
      }
      else
        newSongTimer = 0;
    }

    /// <summary>
    /// Squares num exp-1 times, giving num to the power 2^(exp-1); exp 3 yields num^4, and exp 1 or
    /// less returns num unchanged.
    /// </summary>
    private float pow( float num, int exp )
    {
      for ( int i = 1; i < exp; ++i )
        num *= num;
      return num;
    }

    public float getFreqPower( int i )
    {
      return visData.Frequencies[i] * agc_f;
    }

    public float getFreqPowerDelta( int i )
    {
      // Absolute frame-to-frame change of one bin, times 10.
      return Math.Abs( ( visData.Frequencies[i] * agc_f - oldVisDataFreq[i] ) * 10 );
    }

    /// <summary>
    /// Largest absolute change over bins i up to but not including j; an empty range returns 0.
    /// </summary>
    public float getFreqPowerDelta( int i, int j )
    {
      float max = 0;
      for ( int k = i; k < j; ++k )
      {
        float s = Math.Abs( ( visData.Frequencies[k] * agc_f - oldVisDataFreq[k] ) * 10 );
        if ( s > max )
          max = s;
      }
      return max;
    }

    public float getFreqPowerExp( int i, int exp )
    {
      float ret;
      // Gain, then a further 1.2 boost, clamp to [-1, 1] and square, so the result lies in [0, 1];
      // a bin of 0.5 at gain 1 gives 0.6, then 0.36.
      float foo = visData.Frequencies[i] * agc_f;
      foo *= 1.2f;
      if ( foo > 1 ) foo = 1;
      if ( foo < -1 ) foo = -1;
      ret = foo * foo;
      return ret;
    }

    public float getFreqPowerExpDelta( int i )
    {
      // Signed change times 10, clamped to [-1, 1], so falling bins give negative values.
      float foo = visData.Frequencies[i] * agc_f - oldVisDataFreq[i];
      foo *= 10;
      if ( foo > 1 ) foo = 1;
      if ( foo < -1 ) foo = -1;
      return foo;
    }

    public float getFreqPowerExpDelta( int i, int j )
    {
      // max starts at 0, so falling bins never register and the result lies in [0, 1].
      float foo, max = 0;
      for ( int k = i; k < j; ++k )
      {
        foo = visData.Frequencies[k] * agc_f - oldVisDataFreq[k];
        foo *= 10;
        if ( foo > 1 ) foo = 1;
        if ( foo < -1 ) foo = -1;
        if ( foo > max )
          max = foo;
      }
      return max;
    }

    public float getSamplePower( int i )
    {
      return visData.Samples[i] * agc_s;
    }

    /// <summary>
    /// Loudest absolute gained sample over i up to but not including j.
    /// </summary>
    public float getSamplePower( int i, int j )
    {
      float max = 0;
      for ( int k = i; k < j; ++k )
        if ( Math.Abs( visData.Samples[k] * agc_s ) > max )
          max = Math.Abs( visData.Samples[k] * agc_s );
      return max;
    }

    public float getSamplePowerExp( int i, int exp )
    {
      float ret = visData.Samples[i] * agc_s;

      // Squaring the gained sample makes the result non-negative.
      ret *= ret;
      return ret;
    }


    public void playRandomSong()
    {
      // PCMode is forced true only so checkMediaLibrary takes its PC path, which clears
      // game.keepWaiting; it is restored to false either way.
      if ( PCLost == false && game.gameMode == EgameMode.SelectMusic && ml2 != null )
      {
        PCMode = true;
        if ( checkMediaLibrary( true ) == false )
        {
          PCMode = false;
          return;
        }
        PCMode = false;
      }

      try
      {
        // Library is picked in proportion to album counts: with 4 local and 6 PC albums, Next(10)
        // gives 0 to 9 and only 5 to 9 pick the PC.
        if ( game.gameMode == EgameMode.SelectMusic && PCLost == false && ml2 != null )
        {
          int localCount = ml1.Albums.Count;
          int pcCount = ml2.Albums.Count;
          int foo = game.rand.Next( localCount + pcCount );
          if ( foo > localCount )
            mediaLibrary = ml2;
          else
            mediaLibrary = ml1;
        }
        // A random album, then a random song within it, is played; the title reads "song - album".
        if ( mediaLibrary.Albums.Count > 0 )
        {
          int A = game.rand.Next( mediaLibrary.Albums.Count );
          int B = game.rand.Next( mediaLibrary.Albums[A].Songs.Count );

          MediaPlayer.Play( mediaLibrary.Albums[A].Songs[B] );
          randomTrackTitle = mediaLibrary.Albums[A].Songs[B].Name;
          randomTrackTitle += " - " + mediaLibrary.Albums[A].Name;
        }
        else
        {
          // With an empty library, one of the ten built-in songs plays instead.
          int B = game.rand.Next( 10 );
          MediaPlayer.Play( game.song[B] );
          randomTrackTitle = defaultSongName[B];
          randomTrackTitle += " - " + defaultAlbumName;
        }
      }

      catch ( Exception )
      {
        PCMediaLibraryLost();
        return;
      }

      // A new song starts with all gains reset to 1 and a one-second grace before songFinished can
      // report true.
      MediaPlayer.IsRepeating = false;
      agc_s = 1;
      agcBase_s = 1;
      agc_f = 1;
      agcBase_f = 1;
      startDelay = 1;
      startedNewSong = true;
      // In these two modes the magic number is a random 0 to 999 rather than one derived from the
      // titles.
      if ( game.gameMode == EgameMode.SelectMusic || game.gameMode == EgameMode.PressStartTheViz )
        currMagicNumber = game.rand.Next( 1000 );
    }

    public void playSong( int localAlbum, int localSong, bool fromDefault )
    {
      currFromMediaLibrary = !fromDefault;
      currLocalAlbum = localAlbum;
      currLocalSong = localSong;
      // These lookups sit outside the try, so an out-of-range local index throws to the caller
      // instead of reaching PCMediaLibraryLost.
      currMediaAlbum = albumInfo[ localAlbum ].mediaAlbumIdx;
      currMediaSong = trackInfo[ localSong ].mediaTrackIdx;

      Song tmp;
      try
      {
        if ( currFromMediaLibrary )
        {
          tmp = mediaLibrary.Albums[ currMediaAlbum ].Songs[ currMediaSong ];
          currTitle = trackInfo[ localSong ].trackTitle;
          currTitle += " - " + albumInfo[ localAlbum ].title;
        }
        else
        {
          // Built-in songs are indexed by the local track number directly.
          tmp = game.song[ localSong ];
          currTitle = defaultSongName[ localSong ];
          currTitle += " - " + defaultAlbumName;
        }
      }

      catch ( Exception )
      {
        PCMediaLibraryLost();
        return;
      }

      // Both title fields are kept equal for the chosen song.
      randomTrackTitle = currTitle;
      MediaPlayer.Play( tmp );
      MediaPlayer.IsRepeating = false;
      agc_s = 1;
      agcBase_s = 1;
      agc_f = 1;
      agcBase_f = 1;
      startDelay = 1;
      // The cached duration feeds the progress getters, which read no library data.
      currDuration = (float)tmp.Duration.TotalSeconds;
      currMagicNumber = calcMagicNumber();
    }

    public int getSongMagicNumber()
    {
      return currMagicNumber;
    }

    public void stopSong()
    {
      MediaPlayer.Stop();
    }

    public Color getFreqPowerColor( int i, int idx )
    {
      Color ret;
      Color r1, r2;
      switch ( idx )
      {
        case 1:
          r1 = game.colourMgr.getColour( 2 );
          r2 = game.colourMgr.getColour( 3 );
          break;
        default:
          r1 = game.colourMgr.getColour( 0 );
          r2 = game.colourMgr.getColour( 1 );
          break;
      }

      if ( visData.Frequencies[i] > 0.55f )
        ret = r1;
      else
        ret = r2;
      return ret;
    }

    public Color getSamplePowerColor( int i, int idx )
    {
      Color ret;
      Color r1, r2;
      switch ( idx )
      {
        case 1:
          r1 = game.colourMgr.getColour( 2 );
          r2 = game.colourMgr.getColour( 3 );
          break;
        default:
          r1 = game.colourMgr.getColour( 0 );
          r2 = game.colourMgr.getColour( 1 );
          break;
      }

      if ( Math.Abs( visData.Samples[ i ] ) > 0.55f )
        ret = r1;
      else
        ret = r2;
      return ret;
    }

    /// <summary>
    /// Returns the fraction already played, timePlayed/currDuration; 30 s into a 120 s song gives
    /// 0.25, and 1 when stopped.
    /// </summary>
    public float getSongFloatLeft()
    {
      if ( mediaState == MediaState.Stopped )
        return 1;

      float dur = currDuration;
      return timePlayed / dur;
    }

    /// <summary>
    /// Returns the current song's total length, read from the library or from game.song.
    /// </summary>
    public float getSongTimePlayedInSecs()
    {
      try
      {
        if ( currFromMediaLibrary )
        {
          TimeSpan t = mediaLibrary.Albums[ currMediaAlbum ].Songs[ currMediaSong ].Duration;
          return (float)t.TotalSeconds;
        }
        else
          return (float)game.song[ currMediaSong ].Duration.TotalSeconds;
      }

      catch ( Exception )
      {
        PCMediaLibraryLost();
        return 0;
      }
    }

    public float getSongFloatLeftInSecs()
    {
      if ( mediaState == MediaState.Stopped )
        return 0;

      return currDuration - timePlayed;
    }

    /// <summary>
    /// Fraction still to play: 0.75 in the same 30 of 120 s case, 0 when stopped.
    /// </summary>
    public float getSongFloatToGo()
    {
      if ( mediaState == MediaState.Stopped )
        return 0;

      float dur = currDuration;
      return 1 - timePlayed / dur;
    }

    public bool songFinished()
    {
      if ( startDelay > 0 )
        return false;

      return mediaState == MediaState.Stopped;
    }

    public string getCurrSongTitleFast()
    {
      return currTitle;
    }

    public void clearAlbumInfoPC()
    {
      albumInfo.Clear();
    }

    /// <summary>
    /// Adds a placeholder titled with the 1-based number. Because it writes at index album right
    /// after Add, album must equal the list's count before the call.
    /// </summary>
    public void addAlbumInfoPC( int album )
    {
      int i = album;
      albumInfo.Add( new CalbumInfo() );
      albumInfo[ i ].fromMediaLibrary = true;
      albumInfo[ i ].mediaAlbumIdx = i;
      albumInfo[ i ].title = "" + ( album + 1 );
      albumInfo[ i ].artist = "";
    }

    /// <summary>
    /// Overwrites placeholder entry album with the name, artist and saved stats of library album
    /// album.
    /// </summary>
    public void buildAlbumInfoPC( int album )
    {
      int i = album;
      int k = album;
      try
      {
        AlbumCollection col = mediaLibrary.Albums;
        string mlAlbumName = col[ k ].Name;
        string mlArtistName = col[ k ].Artist.Name;

        CalbumInfo ai = albumInfo.Find( a => a.title.Equals( mlAlbumName ) & a.artist.Equals( mlArtistName ) );

        albumInfo[ i ].mediaAlbumIdx = k;
        albumInfo[ i ].fromMediaLibrary = true;
        albumInfo[ i ].title = mlAlbumName;
        albumInfo[ i ].artist = mlArtistName;

        // calcAlbumStats fills the entry's total score and completion through the ref arguments.
        game.playerMgr.calcAlbumStats( albumInfo[ i ].mediaAlbumIdx, mlAlbumName, mlArtistName,
                                       ref albumInfo[ i ].totalScore, ref albumInfo[ i ].percentComplete );
      }

      catch ( Exception )
      {
        PCMediaLibraryLost();
      }
    }


    /// <summary>
    /// Calls are expected in order 0 to Albums.Count. 0 resets the list to the built-in album, and
    /// n maps to library album n-1, so with 3 library albums calls 0 to 3 run and the sort happens
    /// on 3.
    /// </summary>
    public void buildAlbumInfo( int album )
    {
      if ( album == 0 )
      {
        albumInfo.Clear();
        albumInfo.Add( new CalbumInfo() );
        int i = 0;
        albumInfo[ i ].fromMediaLibrary = false;
        albumInfo[ i ].mediaAlbumIdx = 0;
        albumInfo[ i ].title = defaultAlbumName;
        albumInfo[ i ].artist = defaultArtistName;
        game.playerMgr.calcDefaltAlbumStats( ref albumInfo[ i ].totalScore, ref albumInfo[ i ].percentComplete );
        return;
      }

      int j = album - 1;
      try
      {
        AlbumCollection col = mediaLibrary.Albums;
        string mlAlbumName = col[ j ].Name;
        string mlArtistName = col[ j ].Artist.Name;

        // Albums with an empty name are skipped.
        if ( mlAlbumName.Equals( "" ) ) return;

        CalbumInfo ai = albumInfo.Find( a => a.title.Equals( mlAlbumName ) & a.artist.Equals( mlArtistName ) );
        // An album whose title and artist both match an existing entry is skipped, so duplicates
        // collapse to the first one seen.
        if ( ai != null ) return;

        int i = albumInfo.Count;
        albumInfo.Add( new CalbumInfo() );
        albumInfo[i].mediaAlbumIdx = j;
        albumInfo[i].fromMediaLibrary = true;
        albumInfo[i].title = mlAlbumName;
        albumInfo[i].artist = mlArtistName;
        game.playerMgr.calcAlbumStats( albumInfo[ i ].mediaAlbumIdx, mlAlbumName, mlArtistName, ref albumInfo[i].totalScore, ref albumInfo[i].percentComplete );
        // Sorting waits for the last library album so appended indices stay valid during the
        // build.
        if ( album == mediaLibrary.Albums.Count )
          albumInfo.Sort( albumCompare );
      }

      catch ( Exception )
      {
        PCMediaLibraryLost();
      }

    }

    public string getLocalAlbumTitle( int album )
    {
      return albumInfo[ album ].title;
    }

    public int getNumLocalAlbums()
    {
      return albumInfo.Count;
    }

    public float getLocalAlbumPercentComplete( int album )
    {
      return albumInfo[ album ].percentComplete;
    }

    public int getLocalAlbumTotalScore( int album )
    {
      return albumInfo[ album ].totalScore;
    }

    public string getLocalAlbumArtist( int album )
    {
      return albumInfo[ album ].artist;
    }

    /// <summary>
    /// Returns -1 for the built-in album, which has no library index.
    /// </summary>
    public int getMediaAlbumIdxFromLocal( int album )
    {
      if ( albumInfo[ album ].fromMediaLibrary )
        return albumInfo[ album ].mediaAlbumIdx;
      return -1;
    }

    public void buildLocalTrackInfo( int album )
    {
      trackInfo.Clear();
      try
      {
        Album alb = mediaLibrary.Albums[ album ];
        string mlAlbumName = alb.Name;
        string mlArtistName = alb.Artist.Name;

        for ( int i = 0; i < alb.Songs.Count; ++i )
        {
          trackInfo.Add( new CtrackInfo() );
          trackInfo[ i ].mediaTrackIdx = i;
          trackInfo[ i ].trackTitle = alb.Songs[ i ].Name;
          trackInfo[ i ].duration = alb.Songs[ i ].Duration.ToString();

          // find where this track is in save
          int k = game.playerMgr.findSong( trackInfo[ i ].trackTitle, mlAlbumName, mlArtistName );
          // Tracks with no save entry show zero score and completion.
          if ( k == -1 )
          {
            trackInfo[ i ].score = 0;
            trackInfo[ i ].percentComplete = 0;
          }
          else
          {
            trackInfo[ i ].score = game.playerMgr.getSongSave( k ).score;
            trackInfo[ i ].percentComplete = game.playerMgr.getSongSave( k ).percentComplete;
          }

          // TimeSpan text has the form hh:mm:ss with an optional seven-digit fraction. Dropping
          // the first 3 characters leaves mm:ss, and removing 8 characters at position 5 strips
          // the dot and fraction, so "00:03:25.5000000" becomes "03:25".
          trackInfo[ i ].duration = trackInfo[ i ].duration.Remove( 0, 3 );
          if ( trackInfo[ i ].duration.Length >= 6 )
            trackInfo[ i ].duration = trackInfo[ i ].duration.Remove( 5, 8 );
        }
      }

      catch ( Exception )
      {
        PCMediaLibraryLost();
      }

    }

    public void buildDefaultTrackInfo()
    {
      trackInfo.Clear();
      for ( int i = 0; i < 10; ++i )
      {
        trackInfo.Add( new CtrackInfo() );
        trackInfo[ i ].mediaTrackIdx = i;
        trackInfo[ i ].trackTitle = defaultSongName[ i ];
        // In trial mode the suffix is added to the first three titles before findSong, so save
        // lookups use the suffixed title.
        if ( game.isTrialMode && i < 3 )
          trackInfo[ i ].trackTitle += " - Full track available in trial mode";

        trackInfo[ i ].duration = game.song[ i ].Duration.ToString();

        // find where this track is in save
        int k = game.playerMgr.findSong( trackInfo[ i ].trackTitle, defaultAlbumName, defaultArtistName );
        if ( k == -1 )
        {
          trackInfo[ i ].score = 0;
          trackInfo[ i ].percentComplete = 0;
        }
        else
        {
          trackInfo[ i ].score = game.playerMgr.getSongSave( k ).score;
          trackInfo[ i ].percentComplete = game.playerMgr.getSongSave( k ).percentComplete;
        }

        trackInfo[ i ].duration = trackInfo[ i ].duration.Remove( 0, 3 );
        if ( trackInfo[ i ].duration.Length >= 6 )
          trackInfo[ i ].duration = trackInfo[ i ].duration.Remove( 5, 8 );
      }
    }

    public int getMediaTrackIdxFromLocal( int track )
    {
      return trackInfo[ track ].mediaTrackIdx;
    }

    public string getLocalTrackTitle( int track )
    {
      return trackInfo[ track ].trackTitle;
    }

    public string getLocalTrackDuration( int track )
    {
      return trackInfo[ track ].duration;
    }

    public int getLocalNumTracks()
    {
      return trackInfo.Count;
    }

    public int calcMagicNumber()
    {
      try
      {
        // This local currTitle shadows the field, so the displayed title is untouched.
        string currTitle;
        if ( currFromMediaLibrary )
          currTitle = mediaLibrary.Albums[ currMediaAlbum ].Songs[ currMediaSong ].Name;
        else
          currTitle = defaultSongName[ currMediaSong ];
        // Checksum: 27 plus the song title's character codes, plus 33 plus the album name's. Song
        // "Ab" on album "C" gives 27+65+98+33+67 = 290.
        int s = 27;
        for ( int i = 0; i < currTitle.Length; ++i )
          s += currTitle[ i ];

        if ( currFromMediaLibrary )
          currTitle = mediaLibrary.Albums[ currMediaAlbum ].Name;
        else
          currTitle = defaultAlbumName;
        s += 33;
        for ( int i = 0; i < currTitle.Length; ++i )
          s += currTitle[ i ];

        return s;
      }

      catch ( Exception )
      {
        PCMediaLibraryLost();
        return 0;
      }

    }

    public string getCurrSongTitle()
    {
      try
      {
        if ( currFromMediaLibrary )
          return mediaLibrary.Albums[ currMediaAlbum ].Songs[ currMediaSong ].Name;
        else
          return defaultSongName[ currMediaSong ];
      }

      catch ( Exception )
      {
        PCMediaLibraryLost();
        return "";
      }
    }

    /// <summary>
    /// Both branches return the media song index.
    /// </summary>
    public int getCurrSongIdx()
    {
      if ( currFromMediaLibrary )
        return currMediaSong;
      else
      {
        return currMediaSong;
      }
    }

    public string getCurrSongAlbum()
    {
      try
      {
        if ( currFromMediaLibrary )
          return mediaLibrary.Albums[ currMediaAlbum ].Name;
        else
          return defaultAlbumName;
      }

      catch ( Exception )
      {
        PCMediaLibraryLost();
        return "";
      }
    }

    public string getCurrSongArtist()
    {
      try
      {
        if ( currFromMediaLibrary )
          return mediaLibrary.Albums[ currMediaAlbum ].Artist.Name;
        else
          return defaultArtistName;
      }

      catch ( Exception )
      {
        PCMediaLibraryLost();
        return "";
      }
    }

    /// <summary>
    /// These four read by the current local indices, so trackInfo and albumInfo must still hold the
    /// current album's lists.
    /// </summary>
    public int getCurrSongScore()
    {
      return trackInfo[ currLocalSong ].score;
    }

    public float getCurrSongPercentComplete()
    {
      return trackInfo[ currLocalSong ].percentComplete;
    }

    public int getCurrAlbumTotalScore()
    {
      return albumInfo[ currLocalAlbum ].totalScore;
    }

    public float getCurrAlbumPercentComplete()
    {
      return albumInfo[ currLocalAlbum ].percentComplete;
    }

    public bool hasAblumPercentCompletetImproved( float pComplete )
    {
      if ( pComplete > trackInfo[ currLocalSong ].percentComplete )
        return true;
      return false;
    }

    /// <summary>
    /// Averages completion over all tracks, taking the better of pComplete and the stored value for
    /// the current track, capped at 1. Stored values 0.5, 0, 1 and 0.2 with 0.8 for track 1 give
    /// 2.5/4 = 0.625.
    /// </summary>
    public float getImprovedAlbumPercentComplete( float pComplete )
    {
      float tc = 0;
      for ( int i = 0; i < trackInfo.Count; ++i )
      {
        if ( i == currLocalSong )
        {
          if ( pComplete > trackInfo[ i ].percentComplete )
            tc += pComplete;
          else
            tc += trackInfo[ i ].percentComplete;
        }
        else
          tc += trackInfo[ i ].percentComplete;
      }

      return Math.Min( 1, tc / trackInfo.Count );
    }

    public void updateAlbumInfoWithNewScore()
    {
      // The track's score only ever rises here.
      if ( game.gameMgr.score > trackInfo[ currLocalSong ].score )
        trackInfo[ currLocalSong ].score = game.gameMgr.score;

      albumInfo[ currLocalAlbum ].percentComplete = getImprovedAlbumPercentComplete( game.gameMgr.getPercentComplete() );

      int totalScore = 0;
      float percentComplete = 0;
      if ( currFromMediaLibrary )
        game.playerMgr.calcAlbumStats( currMediaAlbum, null, null, ref totalScore, ref percentComplete );
      else
        game.playerMgr.calcDefaltAlbumStats( ref totalScore, ref percentComplete );
      // The values calcAlbumStats or calcDefaltAlbumStats return are what remain in the album
      // entry.
      albumInfo[ currLocalAlbum ].percentComplete = percentComplete;
      albumInfo[ currLocalAlbum ].totalScore = totalScore;

      // The list is re-sorted only outside PC mode.
      if ( PCMode == false )
        albumInfo.Sort( albumCompare );
    }

    public void selectXboxSource()
    {
      mediaLibrary = ml1;
      PCMode = false;
    }

    public void selectPCSource()
    {
      if ( PCLost )
      {
        mediaLibrary = ml1;
        PCMode = false;
      }
      else
      {
        // PCMode becomes true even when ml2 is null, with mediaLibrary falling back to ml1.
        PCMode = true;
        if ( ml2 == null )
          mediaLibrary = ml1;
        else
          mediaLibrary = ml2;
      }
    }

    public bool hasPCSource()
    {
      if ( PCLost ) return false;

      if ( ml2 == null )
        return false;

      // A reachable PC library with no albums is treated as lost.
      if ( ml2.Albums.Count == 0 )
      {
        PCLost = true;
        return false;
      }
      return true;
    }

    public string getPCSourceName()
    {
      if ( ml2 == null )
        return "INVALID";
      return ml2.MediaSource.Name;
    }

    public MediaLibrary getPCSource()
    {
      if ( PCLost )
        return null;
      return ml2;
    }

    /// <summary>
    /// Returns true outside PC mode and false once the PC library is lost. Otherwise it clears
    /// game.keepWaiting when drawWait is set and returns true.
    /// </summary>
    public bool checkMediaLibrary( bool drawWait )
    {
      if ( PCMode == false )
        return true;

      if ( PCLost )
        return false;

      if ( drawWait )
        game.keepWaiting = false;

      return true;
    }

    public void PCMediaLibraryLost()
    { 
      // Flags and library are reset before playRandomSong so its nested call stays on the local
      // library. The error screen then returns to PressStart.
      PCMode = false;
      PCLost = true;
      mediaLibrary = ml1;
      playRandomSong();
      game.errorUI.setErrorMsg( "PC Connection Lost", "Returning to Start Screen", EgameMode.PressStart );
      game.setGameMode( EgameMode.Error );
    }
    }
  }

/*
 * Drives a two-level music picker: a list of albums, then the tracks of the chosen album, with a
 * preview of the highlighted track. Each frame process runs one of three branches: a pending album
 * scan, the track menu or the album menu. Choosing an album sets a countdown that draw spends
 * showing a scanning banner, and only when it reaches zero does process build the track info and
 * track menu. Choosing a track stores its index and switches to the Difficulty mode; reopening
 * with fromDifficulty set keeps the earlier album, track and menu state.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

//===========================================================================

namespace AudioGame
{
  //the Music Select book class
  public class CmusicSelectUI
  {
    Game1 game;

    /// <summary>
    /// True while the track list is shown, false while the album list is.
    /// </summary>
    bool viewTracks;

    public int albumSelected;
    /// <summary>
    /// Filled from game.music's conversion of the menu index; -1 makes the scan use the default
    /// track info instead of an album.
    /// </summary>
    int albumSelectedMidx;

    public int trackSelected;
    int trackSelectedMidx;

    CUIMenu albumMenu;
    CUIMenu trackMenu;

    float playTimer;
    int lastSelected;
    /// <summary>
    /// Set by the scan to say whether default track info was built, then passed to playSong.
    /// </summary>
    public bool fromDefault;
    public bool fromDifficulty;

    /// <summary>
    /// scanAlbum marks a pending track-info build; drawScanAlbum counts the draw calls left before
    /// process may do it.
    /// </summary>
    bool scanAlbum;
    int drawScanAlbum;

    //--------

    public CmusicSelectUI(Game1 gamePtr)
    {
      game = gamePtr;
      viewTracks = false;

      albumMenu = new CUIMenu(game);
      trackMenu = new CUIMenu(game);

      albumSelected = 0;
      trackSelected = 0;

      albumMenu.setPosSize(100,100,1000,500);
      trackMenu.setPosSize(100,100,1000,500);

    }

    //--------

    public void openMusicSelectMenu()
    {
      //set title
      float titleY = 0+20;
      float titleX = 640;
      float titleYDelay = 0.2f;

      // Unless returning from the difficulty screen, menus are rebuilt and everything resets to
      // the album list at index 0; otherwise the current state is kept and the track title is
      // shown.
      if(!fromDifficulty)
      {
        albumMenu.clearMenuItems();
        trackMenu.clearMenuItems();
        buildAlbumMenu();
        viewTracks = false;
        albumSelected = 0;
        trackSelected = 0;
        scanAlbum = false;
        drawScanAlbum = 0;
        //set title
        game.spotEffectMgr.doStampInEffect(strings.SelectAlbum, null, new Vector2(titleX, titleY+game.safeY), game.colTitle, 0, 1, titleYDelay, true, true);
      }
      else
      {
        //set title
        game.spotEffectMgr.doStampInEffect(strings.SelectTrack, null, new Vector2(titleX, titleY+game.safeY), game.colTitle, 0, 1, titleYDelay, true, true);
      }

      // Menus start 70 pixels below the safe top and leave 70 more at the bottom; with safeY 36,
      // top is 106 and height is 720-176=544.
      albumMenu.setPosSize(game.safeX, 70+game.safeY, 1280-game.safeX, 720-(game.safeY+70+70));
      trackMenu.setPosSize(game.safeX, 70+game.safeY, 1280-game.safeX, 720-(game.safeY+70+70));

      //set buttons
      game.buttonBarUI.setButton(Ebuttons.A,true,strings.OK);
      game.buttonBarUI.setButton(Ebuttons.B,true,strings.Back);

      playTimer = 0.0f;
      // -1 matches no menu index, so the first track-view frame restarts the preview timer.
      lastSelected = -1;
    }

    //--------

    void buildAlbumMenu()
    {
      albumMenu.clearMenuItems();

      int i;
      Color col;

      for(i=0; i<game.music.getNumLocalAlbums(); i++)
      {
        // The fraction is scaled and truncated to a whole percent, so 0.999 gives 99 and stays
        // yellow; white means 0, green 100, yellow anything between.
        int percentDone = (int)(game.music.getLocalAlbumPercentComplete(i) *100);
        if(percentDone == 0)
          col = game.colWhite;
        else if (percentDone == 100)
          col = game.colGreen;
        else
          col = game.colYellow;

        string totalScore = game.music.getLocalAlbumTotalScore(i).ToString();
        game.convertNumToScore(ref totalScore);

        string strLine1 = game.music.getLocalAlbumArtist(i) + "    Score:"+ totalScore;

        string strLine2 = " "+strings.Complete+":"+percentDone+"%";

        strLine1 = strLine1 + "   "+strLine2;

        albumMenu.addItem(i, game.music.getLocalAlbumTitle(i), strLine1, false, col);
      }
    }

    //--------

    void buildTrackMenu()
    {
      int i;
      int idx;
      string title;
      string albumTitle;
      string artistName;
      string strLine = "";
      string strLine2 = "";

      int percentDone;

      trackMenu.clearMenuItems();

      albumTitle  = game.music.getLocalAlbumTitle(albumSelected);
      artistName  = game.music.getLocalAlbumArtist(albumSelected);

      for(i=0; i<game.music.getLocalNumTracks(); i++)
      {
        title     = game.music.getLocalTrackTitle(i);

        // Looks up the player's saved record by title, album and artist; -1 means no record, so
        // only the full duration string is shown.
        idx       = game.playerMgr.findSong(title, albumTitle, artistName);

        if(idx == -1)
        { 
          //empty track, show greyed out
          trackMenu.addItem(i, title, game.music.getLocalTrackDuration(i), false, game.colWhite);
        }
        else
        {
          //show score
          string scoreString = game.playerMgr.getSongSave(idx).score.ToString();
          game.convertNumToScore(ref scoreString);;

          percentDone = (int)(game.playerMgr.getSongSave(idx).percentComplete*100);

          strLine2 = percentDone.ToString() + "%";

          strLine  = game.music.getLocalTrackDuration(i);
          // Keeps only the first five characters of the duration string before appending score and
          // completion.
          strLine = strLine.Remove(5,strLine.Length-5);

          strLine = strLine + "    "+strings.Score_lwr+":" + scoreString +"   "+strings.Complete+":"+strLine2;

          Color col;
          if(percentDone == 0)
            col = game.colWhite;
          else if (percentDone == 100)
            col = game.colGreen;
          else
            col = game.colYellow;

          trackMenu.addItem(i, title, strLine, false, col);
        }
      }
      // The selection restarts at the first track each time the list is rebuilt.
      trackMenu.setSelectIdx(0);
    }

    //--------

    public void process()
    {
      //check if scanning an album
      if(scanAlbum)
      {
        // Waits until draw has counted drawScanAlbum down to zero, so the banner is on screen
        // before the build starts.
        if(drawScanAlbum > 0)
          return;

        if(albumSelectedMidx == -1)
        {
          fromDefault = true;
          game.music.buildDefaultTrackInfo();
        }
        else
        {
          fromDefault = false;
          game.music.buildLocalTrackInfo(albumSelectedMidx);
        }

        // buildTrackMenu reads game.music's local track list, so it must follow the build call
        // above.
        buildTrackMenu();

        //set title
        float titleY = 0+20;
        float titleX = 640;
        float titleYDelay = 0.2f;

        game.spotEffectMgr.clearSpotEffects();
        game.spotEffectMgr.doStampInEffect(strings.SelectTrack, null, new Vector2(titleX, titleY+game.safeY), game.colTitle, 0, 1, titleYDelay, true, true);

        //done with scan
        scanAlbum = false;
        // Returning here means the track menu first handles input on the next frame.
        return;
      }

      //check if updating music
      if(viewTracks)
      {
        trackMenu.process();

        //check for buttons
        if(trackMenu.isSelectPressed())
        {
          //select
          game.audioMgr.playUiSelect();
          trackMenu.clearButtonPress();

          trackSelected = trackMenu.getSelectIdx();
          //convert track idx to media track idx for mulitple albums
          trackSelectedMidx = game.music.getMediaTrackIdxFromLocal(trackSelected);


          // The back check below still runs in this same frame after the mode change.
          game.setGameMode(EgameMode.Difficulty);
        }
        if(trackMenu.isBackPressed())
        {
          game.audioMgr.playUiBack();
          trackMenu.clearButtonPress();

          // Going back only switches the view; the album menu and its selection stay as they were.
          viewTracks = false;
          playTimer = 0.0f;
          lastSelected = -1;

          //set title
          float titleY = 0+20;
          float titleX = 640;
          float titleYDelay = 0.2f;

          game.spotEffectMgr.clearSpotEffects();
          game.spotEffectMgr.doStampInEffect(strings.SelectAlbum, null, new Vector2(titleX, titleY+game.safeY), game.colTitle, 0, 1, titleYDelay, true, true);
        }

        // Any change of highlighted track restarts the timer; once it passes 1 the song plays
        // once, since the timer then stays above 1 and stops advancing until the selection changes
        // again.
        if(lastSelected != trackMenu.getSelectIdx())
        {
          lastSelected = trackMenu.getSelectIdx();
          playTimer = 0;
        }
        if(playTimer <= 1.0f)
        {
          playTimer += game.frameTimeX;
          if(playTimer >1f)
          {
            //play
            game.music.playSong(albumSelected, trackMenu.getSelectIdx(), fromDefault);
          }
        }

      }
      else
      {
        //updating albums
        albumMenu.process();

        //check for buttons
        if(albumMenu.isSelectPressed())
        {
          //select
          game.audioMgr.playUiSelect();
          albumMenu.clearButtonPress();

          viewTracks = true;
          // albumSelected keeps the menu index for titles and playback; the scan uses the
          // converted albumSelectedMidx.
          albumSelected = albumMenu.getSelectIdx();
          //convert album idx to media album idx for mulitple albums
          albumSelectedMidx = game.music.getMediaAlbumIdxFromLocal(albumSelected);
          // Defers the build: five draw calls show the banner before process does the scan.
          scanAlbum = true;
          drawScanAlbum = 5;
        }
        if(albumMenu.isBackPressed())
        {
          //go back to main menu
          game.audioMgr.playUiBack();
          albumMenu.clearButtonPress();
          game.setGameMode(EgameMode.MainMenu);
        }
      }
    }

    //--------

    public void draw()
    {
      Vector2 pos = Vector2.Zero;
      Vector2 size = Vector2.One;

      //check for scan to make sure not to throw an exception by reading 
      // the album length before SongCollection has been updated
      if(drawScanAlbum > 0)
      {
        Color scanCol = game.colTitle;
        // Forces full opacity on the banner whatever colTitle's alpha is.
        scanCol.A = 255;
        pos.X = 640;
        pos.Y = 360;

        game.drawString("SCANNING ALBUM", pos, 0, scanCol, 1f, true, true, true, false);
        // Each draw call counts down once; nothing else is drawn while the banner is up.
        drawScanAlbum--;
        return;
      }

      if(viewTracks)
      {
        trackMenu.draw();

        //draw vertical bar on the left
        pos = trackMenu.getPos();
        size.X = 2;
        size.Y = trackMenu.getSize().Y;

        // Scales the white pixel sprite to a 2-pixel-wide line along the menu's left edge and full
        // height.
        game.sysSpriteDraw(game.sprSheetTex, pos,
                                    game.spriteMgr.getSpriteRect(Esprite.whitePixel),
                                    game.colWhite, 0, Vector2.Zero, size, SpriteEffects.None);
        // Returning early means the no-music message can only appear over the album list.
        return;
      }
      else
      {
        albumMenu.draw();

        //draw vertical bar on the left
        pos = albumMenu.getPos();
        size.X = 2;
        size.Y = albumMenu.getSize().Y;

        game.sysSpriteDraw(game.sprSheetTex, pos,
                                    game.spriteMgr.getSpriteRect(Esprite.whitePixel),
                                    game.colWhite, 0, Vector2.Zero, size, SpriteEffects.None);
      }


      // When not in PC mode and the media library has no albums, a two-line error is drawn over
      // the album view.
      if(!game.music.PCMode && game.music.mediaLibrary.Albums.Count == 0)
      {
        game.drawString(strings.Error_NoMusic1, new Vector2(640, 200), 0, game.colTitle, 1f, true, false, true, false);
        game.drawString(strings.Error_NoMusic2, new Vector2(640, 250), 0, game.colBody, 0.8f, true, false, true, true);
      }
    }

    //--------

  }
}

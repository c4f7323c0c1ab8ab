/*
 * Lets the player browse the PC music library by album, fetch album details, pick a track and go
 * on to the difficulty screen. process is a per-frame state machine whose flags are checked in a
 * fixed order: A release, album fetch, track-list build, deep scan, track list, then album list.
 * So only one branch runs per frame. Album entries start as placeholders with value 0 and are
 * filled in place by buildAlbumItem. Slow library calls run on the calling thread while
 * game.doWaiting runs on a second thread, and process spins until game.threadAlive goes false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Threading;

namespace AudioGame
{
    public class CmusicSelectPCUI
    {

        private Game1 game;
        /// <summary>
        /// True while the track list is shown; it decides which menu process and draw use.
        /// </summary>
        private bool viewTracks;
        public int albumSelected;
        public int trackSelected;

        public CUIMenu albumMenu;
        private CUIMenu trackMenu;

        /// <summary>
        /// Set by X in the album list; while true, process fetches one album after another,
        /// starting from index 0.
        /// </summary>
        public bool deepScan;
        /// <summary>
        /// Set when A stops a deep scan, so that press is swallowed until A is released instead of
        /// also selecting an album.
        /// </summary>
        private bool deepScanWaitRelease;
        /// <summary>
        /// One-shot request to build the track list for albumSelected on the next frame.
        /// </summary>
        bool scanAlbum;
        /// <summary>
        /// One-shot request to fill in the album entry under the cursor.
        /// </summary>
        bool getPCData;
        /// <summary>
        /// Set to 10 on each deep-scan frame and counted down by draw, never below zero.
        /// </summary>
        private int dontDraw;
        /// <summary>
        /// How long Y has been held in the album list; it drops to zero as soon as Y is up.
        /// </summary>
        private float holdTimer;

        /// <summary>
        /// When true, openMusicSelectPCMenu keeps the current album, track and flags and shows the
        /// track title instead of resetting.
        /// </summary>
        public bool fromDifficulty;

        public CmusicSelectPCUI(Game1 gamePtr)
        {
            game = gamePtr;
            viewTracks = false;
            deepScan = false;

            albumMenu = new CUIMenu(game);
            trackMenu = new CUIMenu(game);
            albumSelected = 0;
            trackSelected = 0;
            // Placeholder bounds, replaced by openMusicSelectPCMenu from the safe area.
            albumMenu.setPosSize(100, 100, 1000, 500);
            trackMenu.setPosSize(100, 100, 1000, 500);
            
            //add to keep from crash
            albumMenu.clearMenuItems();
        }


        public void openMusicSelectPCMenu()
        {
            float pcSelectY = game.safeY + 20;
            float pcSelectX = 640.0f;

            //see if media game device is still up.
            if (game.music.checkMediaLibrary(true) == false)
            {
                // A failed library check leaves everything as it was: no reset, no buttons and no
                // new menu bounds.
                return;
            }

            if (fromDifficulty == false)
            {
                trackMenu.clearMenuItems();
                holdTimer = 0.0f;
                viewTracks = false;
                albumSelected = 0;
                trackSelected = 0;
                dontDraw = 0;
                getPCData = false;
                scanAlbum = false;
                deepScan = false;
                deepScanWaitRelease = false;
                game.buttonBarUI.setButton(Ebuttons.Y, true, "HOLD TO CLEAR ALBUM DATA");
                game.buttonBarUI.setButton(Ebuttons.X, true, "GET ALL ALBUM DATA");
                game.buttonBarUI.setButton(Ebuttons.A, true, strings.OK);
                game.buttonBarUI.setButton(Ebuttons.B, true, strings.Back);
                game.spotEffectMgr.doStampInEffect(strings.SelectAlbum, null, new Vector2(pcSelectX, pcSelectY), game.colTitle, 0.0f, 1.0f, 0.2f, true, true);
            }
            else
            {
                game.buttonBarUI.setButton(Ebuttons.Y, false, "");
                game.buttonBarUI.setButton(Ebuttons.X, true, "LISTERN TO TRACK");
                game.buttonBarUI.setButton(Ebuttons.A, true, strings.OK);
                game.buttonBarUI.setButton(Ebuttons.B, true, strings.Back);
                game.spotEffectMgr.doStampInEffect(strings.SelectTrack, null, new Vector2(pcSelectX, pcSelectY), game.colTitle, 0.0f, 1.0f, 0.2f, true, true);
            }



            // Both menus fill the safe area below the title and leave 70 at the bottom. For
            // example, with safeX 64 and safeY 36 the box sits at (64, 106) and is 1216 wide and
            // 544 tall.
            albumMenu.setPosSize(game.safeX, game.safeY + 70, 1280 - game.safeX, 720 - (game.safeY + 70 + 70));
            trackMenu.setPosSize(game.safeX, game.safeY + 70, 1280 - game.safeX, 720 - (game.safeY + 70 + 70));
        }



        /// <summary>
        /// Clears the menu and the music manager's PC album list, then adds one red placeholder
        /// ("PC Album 1", "PC Album 2", ...) and one album-info slot per album. Menu index j and
        /// album-info index j therefore name the same album. With no PC source, both lists stay
        /// empty.
        /// </summary>
        public void buildAlbumMenu()
        {
            int j;
            Color c = game.colRed;

            game.music.clearAlbumInfoPC();
            albumMenu.clearMenuItems();


            if (game.music.getPCSource() != null)
            {
                for (j = 0; j < game.music.getPCSource().Albums.Count(); j++)
                {
                    string S, A;
                    S = "PC Album " + (j + 1);
                    A = "Press A to get details";
                    albumMenu.addItem(0, S, A, false, c);
                    game.music.addAlbumInfoPC(j);
                }
            }
        }

        /// <summary>
        /// Writes into the selected menu entry rather than entry idx, so callers pass
        /// albumMenu.getSelectIdx(). Setting the value to 1 marks the album as fetched for process.
        /// Any exception is reported through PCMediaLibraryLost instead.
        /// </summary>
        public void buildAlbumItem(int idx)
        {
            string S;
            Color c;

            try
            {
                Album album = game.music.mediaLibrary.Albums[idx];

                game.music.buildAlbumInfoPC(idx);
                // Completion is truncated, not rounded: 0.999 gives 99, so only a full 1.0 turns
                // the entry green. An entry at 0 stays white and anything in between is yellow.
                int percent = (int)(game.music.getLocalAlbumPercentComplete(idx) * 100.0f);

                string score = game.music.getLocalAlbumTotalScore(idx).ToString();
                game.convertNumToScore(ref score);
                string A = game.music.getLocalAlbumArtist(idx) + "    Score:" + score;
                string txt1 = " " + strings.Complete + ":" + percent + "%";
                A = A + "   " + txt1;

                S = game.music.getLocalAlbumTitle(idx);


                if (percent == 0)
                {
                    c = game.colWhite;
                }
                else if (percent == 100)
                {
                    c = game.colGreen;
                }
                else
                {
                    c = game.colYellow;
                }

                albumMenu.getSelectedItem().setTxt(S);
                albumMenu.getSelectedItem().setSubTxt(A);
                albumMenu.getSelectedItem().setVal(1);
                albumMenu.getSelectedItem().setColour(c);
            }
            catch (Exception e)
            {
                game.music.PCMediaLibraryLost();
            }
        }

        /// <summary>
        /// Lists the tracks prepared by game.music.buildLocalTrackInfo, so that call must come
        /// first. Each item is added under its track index i. A track with no save (findSong
        /// returns -1) shows only its duration in white. A saved track adds its score and
        /// completion and is coloured like the albums.
        /// </summary>
        private void buildTrackMenu()
        {
            int i, j, k;
            string S;
            string Ds = "";

            string sp = "";
            string awardName;

            trackMenu.clearMenuItems();


                string ST = game.music.getLocalAlbumTitle(albumSelected);
                string SA = game.music.getLocalAlbumArtist(albumSelected);
                for (i = 0; i < game.music.getLocalNumTracks(); i++)
                {
                    S = game.music.getLocalTrackTitle(i);

                    k = game.playerMgr.findSong(S, ST, SA);
                    if (k == -1)
                    {
                        trackMenu.addItem(i, S, game.music.getLocalTrackDuration(i), false, game.colWhite);
                        continue;
                    }

                    string score = game.playerMgr.getSongSave(k).score.ToString();
                    game.convertNumToScore(ref score);

                    j = (int)(game.playerMgr.getSongSave(k).percentComplete * 100.0f);

                    sp = j + "%";

                    awardName = strings.Complete;

                    Ds = game.music.getLocalTrackDuration(i);
                    // Keeps only the first five characters of the duration; a string shorter than
                    // five characters makes Remove throw.
                    Ds = Ds.Remove(5, Ds.Length - 5);
                    Ds = Ds + "    " + strings.Score_lwr + ":" + score + "   " + awardName + ":" + sp;


                    Color c;
                    if (j == 0)
                    {
                        c = game.colWhite;
                    }
                    else if (j == 100)
                    {
                        c = game.colGreen;
                    }
                    else
                    {
                        c = game.colYellow;
                    }
                    trackMenu.addItem(i, S, Ds, false, c);
                }

                trackMenu.setSelectIdx(0);
        }

        public void process()
        {
            float spotY, spotX;
        
            // Swallows all input until A is up, so the press that stopped a deep scan does not
            // reach the album menu.
            if (deepScanWaitRelease)
            {
                GamePadButtons pmp = game.padState[0].Buttons;
                if (pmp.A != ButtonState.Pressed)
                {
                    deepScanWaitRelease = false;
                }
                return;
            }

            //get PC Data loop
            if (getPCData)
            {
                // keepWaiting and threadAlive are raised before game.doWaiting starts on its own
                // thread, so the flags are already set when that thread begins.
                game.keepWaiting = true;
                game.threadAlive = true;
                game.keepWaitingCount = 5;
                Thread waitThread = new Thread(new ThreadStart(game.doWaiting));
                waitThread.Start();
                
                //see if media game device is still up.
                if (game.music.checkMediaLibrary(false) == false)
                {
                    //do thread now!
                    game.keepWaiting = false;
                    // After keepWaiting is cleared, this spins until game.threadAlive is false.
                    // Returning here keeps getPCData set, so the fetch is tried again next frame.
                    do { } while (game.threadAlive);
                    return;
                }

                buildAlbumItem(albumMenu.getSelectIdx());

                //do thread now wait done!
                game.keepWaiting = false;
                do { } while (game.threadAlive);

                // A deep scan saves the album list once when it ends, not after every album.
                if (!deepScan)
                {
                    game.saveMgr.requestSavePCList();
                }

                // On the next frame a running deep scan sees this entry's value is now 1 and moves
                // on.
                getPCData = false;
                
            }
            else if (scanAlbum)
            {
                game.keepWaiting = true;
                game.threadAlive = true;
                game.keepWaitingCount = 5;
                Thread waitThread = new Thread(new ThreadStart(game.doWaiting));
                waitThread.Start();

                //see if media game device is still up.
                if (game.music.checkMediaLibrary(false) == false)
                {
                    //do thread now!
                    game.keepWaiting = false;
                    // Returning leaves scanAlbum set, so the build is retried next frame while
                    // viewTracks is already true.
                    do { } while (game.threadAlive);
                    return;
                }

                game.buttonBarUI.setButton(Ebuttons.Y, false, "");
                game.buttonBarUI.setButton(Ebuttons.X, true, "LISTERN TO TRACK");

                // Track info must exist before buildTrackMenu reads it.
                game.music.buildLocalTrackInfo(albumSelected);
                buildTrackMenu();

                //do thread now wait done!
                game.keepWaiting = false;
                do { } while (game.threadAlive);

                //back at peace, ressurect old saved ui
                spotY = game.safeY + 20;
                spotX = 640.0f;
                // Swaps the album title stamp for the track title once the list is ready.
                game.spotEffectMgr.clearSpotEffects();
                game.spotEffectMgr.doStampInEffect(strings.SelectTrack, null, new Vector2(spotX, spotY), game.colTitle, 0.0f, 1.0f, 0.2f, true, true);
                scanAlbum = false;
            }
            else if (deepScan)
            {
                int j;

                // Handles one album per frame. With three unfetched albums, frame 1 finds entry 0
                // unfetched and sets getPCData, and frame 2 fills it. Frame 3 moves to entry 1,
                // and so on, until stepping past entry 2 saves the list and ends the scan.
                j = albumMenu.getSelectIdx();
                dontDraw = 10;
                GamePadButtons pmp = game.padState[0].Buttons;
                // Holding A stops the scan and saves whatever has been fetched so far.
                if (pmp.A == ButtonState.Pressed)
                {
                    game.saveMgr.requestSavePCList();
                    deepScanWaitRelease = true;
                    deepScan = false;
                    return;
                }

                if (albumMenu.getSelectedItem().getVal() == 0)
                {
                    getPCData = true;
                    return;
                }
                

                j++;
                if (j >= albumMenu.getNumItems())
                {
                    game.saveMgr.requestSavePCList();
                    deepScan = false;
                    return;
                }
                albumMenu.setSelectIdx(j);
            }
            else if (viewTracks)
            {
                // Select stores the cursor as trackSelected before switching to the difficulty
                // screen.
                trackMenu.process();
                if (trackMenu.isSelectPressed() == true)
                {
                    game.audioMgr.playUiSelect();
                    trackMenu.clearButtonPress();
                    trackSelected = trackMenu.getSelectIdx();
                    game.setGameMode(EgameMode.Difficulty);
                }
                if (trackMenu.isBackPressed() == true)
                {
                    // Going back restores the album-list buttons and title; the track menu keeps
                    // its items until the next build.
                    game.buttonBarUI.setButton(Ebuttons.Y, true, "HOLD TO CLEAR ALBUM DATA");
                    game.buttonBarUI.setButton(Ebuttons.X, true, "GET ALL ALBUM DATA");
                    game.audioMgr.playUiBack();
                    trackMenu.clearButtonPress();
                    viewTracks = false;
                    spotY = game.safeY + 20;
                    spotX = 640.0f;
                    game.spotEffectMgr.clearSpotEffects();
                    game.spotEffectMgr.doStampInEffect(strings.SelectAlbum, null, new Vector2(spotX, spotY), game.colTitle, 0.0f, 1.0f, 0.2f, true, true);

                }
                // X fires on the press edge, up last frame and down now, and plays the highlighted
                // track of albumSelected.
                GamePadButtons gpbtot = game.oldPadState[0].Buttons;
                if (gpbtot.X == ButtonState.Released)
                {
                    GamePadButtons gpbt = game.padState[0].Buttons;
                    if (gpbt.X == ButtonState.Pressed)
                    {
                        game.music.playSong(albumSelected, trackMenu.getSelectIdx(), false);
                    }
                }
            }
            else
            {
                albumMenu.process();

                GamePadButtons gpb = game.padState[0].Buttons;
                if (gpb.Y == ButtonState.Pressed)
                {
                    // Once Y has been held for more than 3, the menu is rebuilt as placeholders,
                    // which drops the fetched details. The list is then saved and the mode is set
                    // to this screen again.
                    holdTimer += game.frameTimeX;
                    if (holdTimer > 3)
                    {
                        holdTimer = 0.0f;
                        buildAlbumMenu();
                        game.saveMgr.requestSavePCList();
                        game.setGameMode(EgameMode.SelectMusicPC);
                        return;
                    }
                }
                else
                {
                    holdTimer = 0.0f;
                }

                if (albumMenu.isSelectPressed() == true)
                {
                    game.audioMgr.playUiSelect();
                    albumMenu.clearButtonPress();

                    // An unfetched entry is fetched first and needs a second A press to open. A
                    // fetched entry opens its track list, which the scanAlbum branch builds on the
                    // next frame.
                    if (albumMenu.getSelectedItem().getVal() == 0)
                    {
                        getPCData = true;
                        return;
                    }
                    else
                    {
                        viewTracks = true;
                        albumSelected = albumMenu.getSelectIdx();
                        scanAlbum = true;

                    }

                }
                if (albumMenu.isBackPressed() == true)
                {
                    game.audioMgr.playUiBack();
                    albumMenu.clearButtonPress();
                    game.setGameMode(EgameMode.MainMenu);
                }
                GamePadButtons gpbto = game.oldPadState[0].Buttons;
                if (gpbto.X == ButtonState.Released)
                {
                    GamePadButtons gpbt = game.padState[0].Buttons;
                    if (gpbt.X == ButtonState.Pressed)
                    {
                        if (deepScan == false)
                        {
                            albumMenu.setSelectIdx(0);
                            deepScan = true;
                        }
                    }
                }
            }
        }

        public void draw()
        {
            Vector2 pos = Vector2.Zero;
            Vector2 size = Vector2.One;

            if (dontDraw > 0)
            {
                dontDraw--;
            }

            // Each view draws its menu plus a white bar 2 wide down the menu's left edge, as tall
            // as the menu.
            if (viewTracks)
            {
                trackMenu.draw();
                pos = trackMenu.getPos();
                size.X = 2;
                size.Y = trackMenu.getSize().Y;
                game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel),
                    game.colWhite, 0.0f, Vector2.Zero, size, SpriteEffects.None);
            }
            else
            {
                albumMenu.draw();
                pos = albumMenu.getPos();
                size.X = 2;
                size.Y = albumMenu.getSize().Y;
                game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel),
                    game.colWhite, 0.0f, Vector2.Zero, size, SpriteEffects.None);

                // The no-music message shows only outside PC mode, when the media library has no
                // albums.
                if ((game.music.PCMode == false) && (game.music.mediaLibrary.Albums.Count == 0))
                {
                                            
                    game.drawString(strings.Error_NoMusic1, new Vector2(640.0f, 200.0f), 0.0f,
                        game.colTitle, 1.0f, true, false, true, false);
                    game.drawString(strings.Error_NoMusic2, new Vector2(640.0f, 250.0f), 0.0f,
                        game.colBody, 0.8f, true, false, true, false);
                
                }
            }
        }
    }
}

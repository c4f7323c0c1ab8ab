/*
 * Builds several full-screen UI screens (media source choice, player stats, main menu,
 * album-cleared celebration) and a pool of timed "spot effects" that stamp text or sprites onto
 * the screen. Each screen class keeps a Game1 reference, is filled by an open method when its mode
 * starts, then has process() and draw() called every frame. Button actions fire on release: the
 * previous pad state must be Pressed and the current one Released. Screens that keep a timer
 * ignore buttons for the first 0.5 seconds. CspotEffectMgr owns the list of CspotEffect objects:
 * the do* methods append one, process() advances them and drops finished ones, and draw() renders
 * achievement effects last.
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
using Microsoft.Xna.Framework.Storage;

namespace AudioGame
{
    #region CmediaSourceUI

    /// <summary>
    /// Lets the player pick where music comes from: menu index 0 is the console library and index 1
    /// is the PC source.
    /// </summary>
    public class CmediaSourceUI
    {
        Game1 game;
        /// <summary>
        /// Seconds since openMediaSourceScreen. Buttons are ignored until it reaches 0.5.
        /// </summary>
        float timer;
        CUIMenu menu;

        public CmediaSourceUI(Game1 gamePtr)
        {
            game = gamePtr;
            menu = new CUIMenu(game);

            // The layout assumes a 1280x720 screen. The width is the screen minus the safe margin
            // on both sides, and the height is 720 - 2*(safeY+150); with safeY = 36 that is 348.
            menu.setPosSize(game.safeX,
                            game.safeY + 100,
                            1280 - (game.safeX * 2),
                            720 - ((game.safeY + 150) * 2));
        }

        #region public

        public void openMediaSourceScreen()
        {
            float y = game.safeY + 20;
            float x = 640;

            game.spotEffectMgr.doStampInEffect("SELECT MEDIA SOURCE", null, new Vector2(x, y), game.colTitle, 0, 1.0f, 0.2f, true, true);

            // Clearing first keeps a reopened screen from listing the two sources twice.
            menu.clearMenuItems();

            menu.addItem(0, "Xbox 360", "", true, game.colBody);
            menu.addItem(1, game.music.getPCSourceName(), "", true, game.colBody);

            // Restarts the 0.5 second input lockout, so an A release carried over from the
            // previous screen is ignored.
            timer = 0;

            game.buttonBarUI.setButton(Ebuttons.A, true, "OK");
        }

        public void process()
        {
            timer += game.frameTimeX;
            // The menu is processed before the lockout check, so highlight movement works right
            // away and only the A action waits.
            menu.process();

            if (timer < 0.5f)
                return;


            //OK button
            if (game.oldPadState[0].Buttons.A == ButtonState.Pressed)
            {
                // Acting on the release edge means one press gives exactly one selection.
                if (game.padState[0].Buttons.A == ButtonState.Released)
                {
                    game.audioMgr.playUiSelect();
                    menu.clearButtonPress();

                    //Xbox 360?
                    if (menu.getSelectIdx() == 0)
                    {
                        game.music.selectXboxSource();
                        game.setGameMode(EgameMode.Loading);
                        return;
                    }

                    //PC ?
                    if (game.music.checkMediaLibrary(true))
                    {
                        // The order matters here: the source is switched before the album menu is
                        // built and the saved PC list is requested, and only then does the mode
                        // change to MainMenu.
                        game.music.selectPCSource();
                        game.musicSelectPCUI.buildAlbumMenu();
                        game.saveMgr.requestLoadPCList();
                        game.setGameMode(EgameMode.MainMenu);
                    }
                }
            }
        }

        public void draw()
        {
            menu.draw();

            // The notes appear only while the PC item is highlighted. They are centred at x 640,
            // start at y 460 and are spaced 25 pixels apart, and the title colour is forced to
            // full opacity.
            if (menu.getSelectIdx() == 1)
            {
                Vector2 pos = Vector2.Zero;
                Color col = game.colTitle;
                col.A = 255;

                pos.X = 640;
                pos.Y = 460;
                float h = 25;

                game.drawString("NOTE: Reading music data from the PC can be slow, please be patient.", pos, 0, col, 0.6f, true, true, true, false);
                pos.Y += h;
                game.drawString("PC Album data will be saved for faster access.", pos, 0, col, 0.6f, true, true, true, false);
                pos.Y += h;
                game.drawString("If the number of albums on your PC changes, this data will be cleared.", pos, 0, col, 0.6f, true, true, true, false);
                pos.Y += h;
                game.drawString("This will not affect your high scores.", pos, 0, col, 0.6f, true, true, true, false);
            }
        }

        #endregion
    }

    #endregion


    #region CstatsUI

    /// <summary>
    /// Shows totals from statsMgr and a list of every pilot rank, coloured by whether it has been
    /// reached. The badge of the highlighted rank is drawn beside the list.
    /// </summary>
    public class CstatsUI
    {
        Game1 game;
        float timer;
        CUIMenu menu;

        public CstatsUI(Game1 gamePtr)
        {
            game = gamePtr;
            menu = new CUIMenu(game);

            // Starts 100 pixels lower than the media source menu, leaving room for the rank badge
            // and name stamped near the top left.
            menu.setPosSize(game.safeX,
                            game.safeY + 200,
                            1280 - (game.safeX * 2),
                            720 - ((game.safeY + 150) * 2));
        }

        #region public

        public void openStatsScreen()
        {
            float y = game.safeY + 20;
            float x = 640;

            // The value is divided by 60 twice and rounded to two decimals, so 5400 becomes 1.5
            // before it is shown with the Hours label.
            double hours = game.statsMgr.getTimePlayed();
            hours /= 60;
            hours /= 60;
            hours = Math.Round(hours, 2);

            game.spotEffectMgr.doStampInEffect(strings.GameStats, null, new Vector2(x, y), game.colTitle, 0, 1.0f, 0.2f, true, true);

            menu.clearMenuItems();

            string num = hours + " " + strings.Hours;
            menu.addItem(0, strings.TimePlayed, num, true, game.colBody);

            num = game.statsMgr.getTotalPointsScored() + "";
            // Rewrites the plain number string in place into the game's score format before the
            // Pts suffix is added.
            game.convertNumToScore(ref num);
            num = num + " " + strings.Pts;
            menu.addItem(0, strings.TotalPoints, num, true, game.colBody);

            num = game.statsMgr.getTracksCleared() + "";
            menu.addItem(0, strings.TotalTracksCleared, num, true, game.colBody);

            num = game.statsMgr.getAlbumsClared() + "";
            menu.addItem(0, strings.TotalAlbumsCleared, num, true, game.colBody);

            // Item order fixes the row indices: rows 0 to 3 are totals, row 4 is blank, row 5 is
            // the ranks header and row 6 is blank. Rank 0 therefore lands on row 7, which draw()
            // relies on.
            menu.addItem(0, "", "", true, game.colTitle);

            //draw pilot ranks
            int i;
            int currRank = game.rankMgr.getCurrentRank();
            menu.addItem(0, strings.PilotRanks, "", true, game.colTitle);
            menu.addItem(0, "", "", true, game.colTitle);
            // The count of 27 ranks is fixed here. Ranks up to and including the current one are
            // green and later ranks are red.
            for (i = 0; i < 27; i++)
            {
                if (i <= currRank)
                    menu.addItem(0, game.rankMgr.getRankString(i), game.rankMgr.getRankRewardString(i), true, game.colGreen);
                else
                    menu.addItem(0, game.rankMgr.getRankString(i), game.rankMgr.getRankRewardString(i), true, game.colRed);
            }

            // A texture stamp is re-centred by doStampInEffect, so this point is the badge centre.
            // Its 0.5 second delay makes the badge and name appear after the title.
            game.spotEffectMgr.doStampInEffect("", game.rankMgr.getRankTexture(currRank), new Vector2(x - 400, y + 100), game.colWhite, 0, 1.0f, 0.5f, true, false);
            game.spotEffectMgr.doStampInEffect(game.rankMgr.getRankString(currRank), null, new Vector2(x - 400, y + 170), game.colWhite, 0, 0.5f, 0.5f, true, false);

            timer = 0;

            game.buttonBarUI.setButton(Ebuttons.B, true, strings.Back);
        }

        public void process()
        {
            timer += game.frameTimeX;
            menu.process();

            if (timer < 0.5f)
                return;


            //back button
            if (game.oldPadState[0].Buttons.B == ButtonState.Pressed)
            {
                // Going back plays no select sound and does not touch the menu's press state.
                if (game.padState[0].Buttons.B == ButtonState.Released)
                {
                    game.setGameMode(EgameMode.MainMenu);
                }
            }
        }

        public void draw()
        {
            menu.draw();

            //draw current rank
            int i = menu.getSelectIdx();
            // Converts the row index to a rank index using the 7-row header. For example, row 9
            // shows the rank 2 badge. Header rows give a negative value and no badge is drawn.
            i -= 7;
            if (i >= 0)
            {
                Vector2 pos = new Vector2(940, 400);
                game.sysSpriteDraw(game.rankMgr.getRankTexture(i), pos, null, game.colWhite, 0, Vector2.Zero, 0.5f, SpriteEffects.None);
            }
        }

        #endregion
    }

    #endregion


    #region CmainMenuUI

    /// <summary>
    /// Main hub of the game. It builds a nine-item menu, sends each choice to a game mode, tracks
    /// trial mode to show or hide the unlock button, and opens the Guide message and marketplace
    /// screens.
    /// </summary>
    public class CmainMenuUI
    {
        Game1 game;
        CUIMenu mainMenu;
        /// <summary>
        /// The trial flag seen on the last check, so process() updates the X button only when the
        /// flag changes.
        /// </summary>
        bool oldTrial;

        public CmainMenuUI(Game1 gamePtr)
        {
            game = gamePtr;
            mainMenu = new CUIMenu(game);
            mainMenu.clearMenuItems();

            int x = game.safeX;
            int y = 220 + game.safeY;
            int w = 1280 - (game.safeX * 2);
            int h = 400;
            mainMenu.setPosSize(x, y, w, h);
        }

        #region public

        public void openMainMenu()
        {
            game.buttonBarUI.setButton(Ebuttons.A, true, strings.OK);

            //load highest score
            int score = 0;
            string trackName = "";
            string album = "";
            // The highest score is read here only to choose the wording of item 3; zero means no
            // score yet.
            game.playerMgr.getHighestScore(ref score, ref trackName, ref album);


            // The item ids 0 to 8 must match the index checks in process(), because selection is
            // dispatched by index.
            mainMenu.clearMenuItems();
            mainMenu.addItem(0, strings.Tutorial_lwr, "", true, game.colWhite);
            mainMenu.addItem(1, strings.Play, "", true, game.colWhite);
            mainMenu.addItem(2, strings.PlayCoop, "", true, game.colWhite);

            if (score == 0)
                mainMenu.addItem(3, "Tell A Friend", "", true, game.colWhite);
            else
                mainMenu.addItem(3, "Brag To A Friend", "", true, game.colWhite);

            mainMenu.addItem(4, strings.Stats, "", true, game.colWhite);
            mainMenu.addItem(5, strings.Achievements_lwr, "", true, game.colWhite);
            mainMenu.addItem(6, "Options", "", true, game.colWhite);
            mainMenu.addItem(7, "Credits", "", true, game.colWhite);
            mainMenu.addItem(8, strings.Quit, "", true, game.colWhite);

            // The trial state is stored both locally and on game. The X unlock button is set only
            // when the game is in trial mode.
            oldTrial = Guide.IsTrialMode;
            game.isTrialMode = oldTrial;
            if (game.isTrialMode)
                game.buttonBarUI.setButton(Ebuttons.X, true, strings.UnlockFullGame);


            //reset some stuff
            game.colourMgr.reset(false);
            game.backgroundMgr.reset();

            //beathazard logo/glass
            game.spotEffectMgr.doStampInEffect("", game.glass, new Vector2(640, game.safeY + 80), game.colWhite, -0.1f, 0.5f, 0, true, false);
            game.spotEffectMgr.doStampInEffect("", game.logo, new Vector2(640, game.safeY + 120), game.colWhite, 0.1f, 0.8f, 0, true, false);

            game.spotEffectMgr.doStampInEffect("", game.beatHazard, new Vector2(610, game.safeY + 80), game.colWhite, -0.2f, 0.5f, 0, true, false);

            //resume music if it was paused
            MediaPlayer.Volume = 1.0f * game.masterVolume;
            if (MediaPlayer.State == MediaState.Paused)
                MediaPlayer.Resume();
        }

        public void process()
        {
            // Guide.IsTrialMode is read again every frame so the unlock button follows a purchase
            // made while the menu is open.
            game.isTrialMode = Guide.IsTrialMode;

            if (game.isTrialMode != oldTrial)
            {
                oldTrial = game.isTrialMode;
                if (game.isTrialMode)
                    game.buttonBarUI.setButton(Ebuttons.X, true, strings.UnlockFullGame);
                else
                    game.buttonBarUI.setButton(Ebuttons.X, false, "");
            }

            mainMenu.process();

            //pressing A - OK!
            if (mainMenu.isSelectPressed())
            {
                game.audioMgr.playUiSelect();
                mainMenu.clearButtonPress();

                //Tutorial
                if (mainMenu.getSelectIdx() == 0)
                {
                    game.setGameMode(EgameMode.Tutorial);
                }

                //play
                if (mainMenu.getSelectIdx() == 1)
                {
                    // Single-player play clears the fromDifficulty flags on both music selection
                    // screens before entering SelectMusic. The co-op path goes to PressStart2
                    // instead and leaves those flags unchanged.
                    game.coopMode = false;
                    game.musicSelectUI.fromDifficulty = false;
                    game.musicSelectPCUI.fromDifficulty = false;
                    game.setGameMode(EgameMode.SelectMusic);
                }

                //play coop
                if (mainMenu.getSelectIdx() == 2)
                {
                    game.coopMode = true;
                    game.setGameMode(EgameMode.PressStart2);
                }

                //tell a friend
                if (mainMenu.getSelectIdx() == 3)
                {
                    // Sending a message requires a Live sign-in. Without one, the error screen is
                    // shown and it returns to MainMenu.
                    if (game.isSignedIntoLive() == false)
                    {
                        game.errorUI.setErrorMsg("You need to be signed in with a Gold account to send messages", "", EgameMode.MainMenu);
                        game.setGameMode(EgameMode.Error);
                        return;
                    }

                    //trigger tell a friend
                    if (Guide.IsVisible == false)
                    {
                        //get highest score
                        int score = 0;
                        string trackName = "";
                        string album = "";

                        try
                        {
                            // The score is read again here instead of reusing the one from
                            // openMainMenu, so the message uses the current best.
                            game.playerMgr.getHighestScore(ref score, ref trackName, ref album);

                            // With no score, a generic invite is sent. Otherwise the message
                            // includes the formatted score, the album and the track name.
                            if (score == 0)
                            {
                                Guide.ShowComposeMessage(game.playerIndex[0], "Check out Beat Hazard on Indie Games. It's great!", null);
                            }
                            else
                            {
                                string pts = score + "";
                                game.convertNumToScore(ref pts);
                                string msg = "Playing Beat Hazard:\n\n";
                                msg += "Highest Score is " + pts + " on " + album + " - " + trackName;
                                msg += "\n\nBeat that!\n";
                                msg += "Find it on Indie Games";
                                Guide.ShowComposeMessage(game.playerIndex[0], msg, null);
                            }
                        }
                        catch (Exception)
                        {
                            // Any failure while reading the score or opening the Guide is dropped,
                            // and the rest of this frame's input handling is skipped.
                            return;
                        }
                    }
                }


                //stats
                if (mainMenu.getSelectIdx() == 4)
                {
                    game.setGameMode(EgameMode.Stats);
                }

                //achievements
                if (mainMenu.getSelectIdx() == 5)
                {
                    game.setGameMode(EgameMode.Achievements);
                }

                //options
                if (mainMenu.getSelectIdx() == 6)
                {
                    game.setGameMode(EgameMode.Options);
                }

                //credits
                if (mainMenu.getSelectIdx() == 7)
                {
                    game.setGameMode(EgameMode.Credits);
                }

                //quit
                if (mainMenu.getSelectIdx() == 8)
                {
                    game.setGameMode(EgameMode.Exit);
                }
            }

            //check market place
            if (game.oldPadState[0].Buttons.X == ButtonState.Pressed)
            {
                if (game.padState[0].Buttons.X == ButtonState.Released)
                {
                    try
                    {
                        if (game.isSignedIntoLive())
                            Guide.ShowMarketplace(game.playerIndex[0]);
                        else
                        {
                            game.errorUI.setErrorMsg(strings.Error_MarketPlace1, strings.Error_MarketPlace2, EgameMode.MainMenu);
                            game.setGameMode(EgameMode.Error);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public void draw()
        {
            mainMenu.draw();
        }

        #endregion
    }

    #endregion


    #region CalbumCleared

    /// <summary>
    /// Celebration screen shown after an album is finished. It stamps a congratulations message,
    /// sends random particle bursts and a ring of particles that reacts to the music, and returns
    /// to the main menu on A.
    /// </summary>
    public class CalbumClearedUI
    {
        Game1 game;
        float timer;
        /// <summary>
        /// Time since the last random particle burst; a burst fires each time it passes 0.2
        /// seconds.
        /// </summary>
        float etimer;
        /// <summary>
        /// Rotation of the circle drawn by drawCoolCircle. It is never reset, so the ring continues
        /// from its previous angle when the screen reopens.
        /// </summary>
        float ang;

        public CalbumClearedUI(Game1 gamePtr)
        {
            game = gamePtr;
        }

        #region public

        public void openAlbumClearedScreen()
        {
            // The three stamps have growing start delays (0.1, 0.5 and 1.5 seconds), so the title,
            // album name and cleared label appear in sequence.
            float y = game.safeY + 200;
            game.spotEffectMgr.doStampInEffect(strings.Congratulations, null, new Vector2(640, y), game.colTitle, 0, 1.0f, 0.1f, true, true);

            y += 150;
            game.spotEffectMgr.doStampInEffect(game.music.getCurrSongAlbum(), null, new Vector2(640, y), game.colBody, 0, 2.0f, 0.5f, true, false);

            y += 20;
            game.spotEffectMgr.doStampInEffect(strings.AlbumCleared, null, new Vector2(640, y), game.colTitle, -0.2f, 1.0f, 1.5f, true, false);

            game.buttonBarUI.setButton(Ebuttons.A, true, strings.OK);

            timer = 0;
            etimer = 0;
        }

        public void process()
        {
            Vector2 pos = Vector2.Zero;

            //wait a bit until showing high score stuff, give time for player to let go of fire button
            timer += game.frameTimeX;
            // During the first 0.5 seconds, this early return also holds back the particle bursts.
            if (timer < 0.5f)
                return;

            //key OK
            if (game.oldPadState[0].Buttons.A == ButtonState.Pressed)
            {
                if (game.padState[0].Buttons.A == ButtonState.Released)
                {
                    // The mode change does not return, so the particle code below still runs for
                    // the rest of this frame.
                    game.setGameMode(EgameMode.MainMenu);
                }
            }

            //particles
            etimer += game.frameTimeX;
            if (etimer > 0.2f)
            {
                etimer = 0;

                // Each burst is 100 particles at one random point on the 1280x720 screen. Each
                // particle gets a random angle in [0, 6.2) radians, just under a full turn.
                pos.X = (float)game.rand.NextDouble() * 1280;
                pos.Y = (float)game.rand.NextDouble() * 720;

                for (int t = 0; t < 100; t++)
                    game.effectMgr.thrustExplo(pos, (float)game.rand.NextDouble() * 6.2f);
            }
        }

        public void draw()
        {
            // Particles are spawned inside draw(), so the ring's density and rotation speed follow
            // the draw rate.
            drawCoolCircle();
            game.pressStartUI.drawAllCoolShit();
        }

        /// <summary>
        /// Places four emitters around the screen centre (640,360), each at radius 300 + 50 *
        /// getSamplePower(n) for n = 50, 100, 150 and 200. For example, a power of 1 gives a radius
        /// of 350. The angles ang, ang+π, -ang and -(ang+π) give two opposite pairs turning in
        /// opposite directions. With sine on X and cosine on Y, an angle of 0 puts an emitter
        /// directly below the centre.
        /// </summary>
        public void drawCoolCircle()
        {
            Vector2 pos = Vector2.Zero;
            float amt;

            //jitterball like particle circle
            amt = 300 + (game.music.getSamplePower(50) * 50);
            ang += 0.02f;
            pos.X = (float)Math.Sin(ang) * amt;
            pos.Y = (float)Math.Cos(ang) * amt;
            pos.X += 640;
            pos.Y += 360;
            for (int t = 0; t < 10; t++)
                game.effectMgr.thrustExplo(pos, (float)game.rand.NextDouble() * 6.2f);

            amt = 300 + (game.music.getSamplePower(100) * 50);
            pos.X = (float)Math.Sin(ang + MathHelper.Pi) * amt;
            pos.Y = (float)Math.Cos(ang + MathHelper.Pi) * amt;
            pos.X += 640;
            pos.Y += 360;
            for (int t = 0; t < 10; t++)
                game.effectMgr.thrustExplo(pos, (float)game.rand.NextDouble() * 6.2f);

            amt = 300 + (game.music.getSamplePower(150) * 50);
            pos.X = (float)Math.Sin(-ang) * amt;
            pos.Y = (float)Math.Cos(-ang) * amt;
            pos.X += 640;
            pos.Y += 360;
            for (int t = 0; t < 10; t++)
                game.effectMgr.thrustExplo(pos, (float)game.rand.NextDouble() * 6.2f);

            amt = 300 + (game.music.getSamplePower(200) * 50);
            pos.X = (float)Math.Sin(-(ang + MathHelper.Pi)) * amt;
            pos.Y = (float)Math.Cos(-(ang + MathHelper.Pi)) * amt;
            pos.X += 640;
            pos.Y += 360;
            for (int t = 0; t < 10; t++)
                game.effectMgr.thrustExplo(pos, (float)game.rand.NextDouble() * 6.2f);
        }

        #endregion
    }

    #endregion


    #region Cspot Effect

    //-- CspotEffect --

    public class CspotEffect
    {
        Game1 game;

        #region var

        /// <summary>
        /// Set to false when the effect finishes. The manager then removes it on its next process()
        /// pass.
        /// </summary>
        public bool inUse;
        public EspotEffect type;

        /// <summary>
        /// Multiplies frame time as timer moves from 0 to 1, so an effect lasts 1/speed seconds:
        /// 0.25 s for stamp-in (4), 1 s for stamp-out (1), 5 s for achievements (0.2) and about 6.7
        /// s for errors (0.15).
        /// </summary>
        public float speed;

        public string txt;
        public Texture2D sprite;
        public bool center;
        public Vector2 pos;
        public Vector2 vel;
        public float rot;
        /// <summary>
        /// For stamp-in this is the scale the effect settles at. For stamp-out it is the starting
        /// scale.
        /// </summary>
        public float finalScale;
        /// <summary>
        /// Seconds to wait before the effect starts. Nothing is drawn and timer does not advance
        /// during this time.
        /// </summary>
        public float startDelay;
        public Color col;
        /// <summary>
        /// Animation progress from 0 to 1. It is clamped so it ends at exactly 1.
        /// </summary>
        public float timer;

        public bool playAlarm;
        public bool drawBorder;

        #endregion

        public CspotEffect(Game1 gamePtr)
        {
            game = gamePtr;
        }

        #region public

        /// <summary>
        /// Dispatches by type. Delayed effects are skipped, so they stay invisible until their
        /// delay runs out.
        /// </summary>
        public void draw()
        {
            if (inUse == false)
                return;

            if (startDelay > 0)
                return;

            if (type == EspotEffect.stampIn)
                drawStampIn();

            if (type == EspotEffect.stampOut)
                drawStampOut();

            if (type == EspotEffect.achievement)
                drawAchievement();

            if (type == EspotEffect.error)
                drawError();
        }

        public void process()
        {
            if (inUse == false)
                return;

            //delay before start
            if (startDelay > 0)
            {
                // The woosh, and the optional alarm, play only when a positive delay counts down
                // past zero. Effects created with no delay start silently. The frame on which the
                // delay expires returns early, so timer starts moving on the next frame.
                startDelay -= game.frameTimeX;

                if (startDelay <= 0)
                {
                    game.audioMgr.playInWoosh();

                    if (playAlarm)
                        game.audioMgr.playAlarm();
                }

                return;
            }

            //static happens at begnning of stampout, thats when timer is still 0
            if (timer == 0)
            {
                if (type == EspotEffect.stampOut)
                    doStampInFinish();
            }

            if (timer < 1.0f)
            {
                timer += game.frameTimeX * speed;

                // The clamp makes 1.0 an exact end point. Stamp-in effects are not marked unused,
                // so they stay on screen at their final scale until clearSpotEffects removes them.
                // The other three types end here.
                timer = Math.Min(timer, 1.0f);

                if (timer >= 1.0f)
                {
                    if (type == EspotEffect.stampIn)
                        doStampInFinish();

                    if (type == EspotEffect.stampOut || type == EspotEffect.achievement || type == EspotEffect.error)
                        inUse = false;
                }
            }
        }

        #endregion

        #region private


        void drawStampIn()
        {
            Color drawCol;

            // The optional banner has two 1-pixel full-width yellow lines at alpha 80,
            // 40*finalScale apart, starting 23*finalScale above pos. Behind them are two alpha-30
            // bands, the second inset by 10 pixels top and bottom.
            if (txt != "" && drawBorder)
            {
                Vector2 scale;
                Vector2 border;

                border = Vector2.Zero;
                border.X = 0;
                border.Y = pos.Y - (finalScale * 23);

                scale.X = 1280;
                scale.Y = 1;

                //top yellow lines
                drawCol = game.colYellow;
                drawCol.A = 80;

                game.sysSpriteDraw(game.sprSheetTex, border, game.spriteMgr.getSpriteRect(Esprite.whitePixel), drawCol, 0, Vector2.Zero, scale, SpriteEffects.None);
                border.Y += (finalScale * 40);
                game.sysSpriteDraw(game.sprSheetTex, border, game.spriteMgr.getSpriteRect(Esprite.whitePixel), drawCol, 0, Vector2.Zero, scale, SpriteEffects.None);

                //grey
                border.Y = pos.Y - (finalScale * 23);
                scale.Y = finalScale * 40;
                drawCol.A = 30;
                game.sysSpriteDraw(game.sprSheetTex, border, game.spriteMgr.getSpriteRect(Esprite.whitePixel), drawCol, 0, Vector2.Zero, scale, SpriteEffects.None);

                border.Y += 10;
                scale.Y -= 20;
                drawCol.A = 30;
                game.sysSpriteDraw(game.sprSheetTex, border, game.spriteMgr.getSpriteRect(Esprite.whitePixel), drawCol, 0, Vector2.Zero, scale, SpriteEffects.None);

            }

            //grey like the smoke
            drawCol = col;
            // The fade-in is linear in timer and scaled by the effect colour's own alpha.
            drawCol.A = (byte)(timer * col.A);

            //add extra scale
            float amt;
            // The extra scale falls as (1 - t²) * 10, from finalScale+10 at t = 0 to finalScale at
            // t = 1. For example, at t = 0.5 it is finalScale + 7.5.
            amt = (1 - timer * timer) * 10;
            amt += finalScale;

            if (txt != "")
            {
                // amt equals finalScale only once timer is exactly 1. The landed text is therefore
                // drawn with the last drawString flag set, and the shrinking text is drawn without
                // it.
                if (amt == finalScale)
                    game.drawString(txt, pos, rot, drawCol, amt, center, true, true, true);   // flip - new
                else
                    game.drawString(txt, pos, rot, drawCol, amt, center, true, true, false);
            }

            if (sprite != null)
                game.sysSpriteDraw(sprite, pos, null, drawCol, rot, Vector2.Zero, amt, SpriteEffects.None);
        }

        void drawStampOut()
        {
            float amt;

            // The alpha is written straight into the stored colour. It falls from 255 to 0
            // whatever alpha the caller passed.
            col.A = (byte)((1 - timer) * 255);

            // The scale grows from finalScale to finalScale+10, following t², so the stamp starts
            // slowly and speeds up as it fades.
            amt = (timer * timer) * 10;
            amt += finalScale;

            if (txt != "")
            {
                Vector2 usePos;
                usePos = pos;
                game.drawString(txt, usePos, rot, col, amt, true, true, true, false);   // flip - new
            }

            if (sprite != null)
                game.sysSpriteDraw(sprite, pos, null, col, rot, Vector2.Zero, amt, SpriteEffects.None);
        }

        void drawAchievement()
        {
            Color drawCol;

            //grey like the smoke
            drawCol = col;
            // The text is forced to full opacity. It has no fade or scale change, and it simply
            // vanishes when timer reaches 1.
            col.A = 255;

            float amt;
            amt = finalScale;

            //draw dark rectangle at bottom of screen;
            if (txt != "")
            {
                Vector2 usePos;
                usePos = pos;
                Vector2 scale;
                Vector2 border;

                border = Vector2.Zero;
                border.X = 0;
                // A 1280x40 black bar at alpha 180 starts 23*finalScale above the text position,
                // giving a dark strip behind the text.
                border.Y = pos.Y - (finalScale * 23);

                scale.X = 1280;
                scale.Y = 40;

                drawCol = Color.Black;
                drawCol.A = 180;
                game.sysSpriteDraw(game.sprSheetTex, border, game.spriteMgr.getSpriteRect(Esprite.whitePixel), drawCol, 0, Vector2.Zero, scale, SpriteEffects.None);

                game.drawString(txt, usePos, rot, col, amt, true, true, true, false);
            }
        }

        void drawError()
        {
            Color drawCol;

            //grey like the smoke
            drawCol = col;
            // Draws in the same way as drawAchievement. Only the position and duration set by
            // doError differ.
            col.A = 255;

            float amt;
            amt = finalScale;

            //draw dark rectangle at bottom of screen;
            if (txt != "")
            {
                Vector2 usePos;
                usePos = pos;
                Vector2 scale;
                Vector2 border;

                border = Vector2.Zero;
                border.X = 0;
                border.Y = pos.Y - (finalScale * 23);

                scale.X = 1280;
                scale.Y = 40;

                drawCol = Color.Black;
                drawCol.A = 180;
                game.sysSpriteDraw(game.sprSheetTex, border, game.spriteMgr.getSpriteRect(Esprite.whitePixel), drawCol, 0, Vector2.Zero, scale, SpriteEffects.None);

                game.drawString(txt, usePos, rot, col, amt, true, true, true, false);
            }
        }

        /// <summary>
        /// Sends a horizontal line of particles centred on pos, spanning pos.X-496 to pos.X+500 in
        /// 4-pixel steps. The step variable t moves by 2 up to 500, so that is 250 emitters.
        /// </summary>
        void doStampInFinish()
        {
            int t;
            Vector2 pos2 = pos;
            pos2.X = pos2.X - 500f;

            int vnt = 0;
            for (t = 0; t < 500; t += 2)
            {
                // The emitters alternate between pointing perpendicular to rot on one side and the
                // other, starting with rot - π/2. Each angle gets a random offset of up to ±0.5
                // radians.
                float ang = rot;
                if (vnt % 2 == 1)
                    ang += MathHelper.PiOver2;
                else
                    ang -= MathHelper.PiOver2;
                ang += (float)(game.rand.NextDouble() - 0.5) * 2.0f * 0.5f;

                pos2.X += 4f;
                game.effectMgr.thrustExplo(pos2, ang);
                vnt++;
            }
        }

        #endregion
    }

    #endregion


    #region CspotEffectMgr

    //-- SpotEffectMgr --

    public class CspotEffectMgr
    {
        Game1 game;

        /// <summary>
        /// Holds effects from their do* call until process() finds them no longer in use.
        /// </summary>
        List<CspotEffect> spotEffect = new List<CspotEffect>(100);   //100 max

        public CspotEffectMgr(Game1 gamePtr)
        {
            game = gamePtr;
        }

        #region public

        /// <summary>
        /// Has nothing to load; effects draw with textures and fonts owned elsewhere.
        /// </summary>
        public void loadContent(ContentManager content)
        {
        }

        public void process()
        {
            int t;
            for (t = 0; t < spotEffect.Count; t++)
            {
                spotEffect[t].process();

                if (spotEffect[t].inUse == false)
                {
                    // Removing at t shifts the next effect into slot t, so t is stepped back to
                    // process that effect in the same pass.
                    spotEffect.RemoveAt(t);
                    t--;
                }
            }
        }

        /// <summary>
        /// Two passes put achievement banners on top of every other effect, whatever order they
        /// were added in.
        /// </summary>
        public void draw()
        {
            foreach (CspotEffect effect in spotEffect)
            {
                if (effect.type != EspotEffect.achievement)
                    effect.draw();
            }

            //achievement show at front
            foreach (CspotEffect effect in spotEffect)
            {
                if (effect.type == EspotEffect.achievement)
                    effect.draw();
            }
        }

        /// <summary>
        /// Adds a 0.25 second stamp-in (speed 4) that shrinks into place, fades in, and stays until
        /// cleared. For a sprite, pos is moved back by half the scaled size using integer-halved
        /// texture dimensions, so the caller's pos is the sprite centre. For example, a 64x64
        /// texture at finalScale 0.5 is shifted by 16 on each axis. Text positions are used as
        /// given, with center passed to drawString.
        /// </summary>
        public void doStampInEffect(string txt, Texture2D sprite, Vector2 pos, Color col, float rot, float finalScale, float startDelay, bool center = true, bool drawBorder = false)
        {
            spotEffect.Add(new CspotEffect(game));
            int lastIdx = spotEffect.Count - 1;

            spotEffect[lastIdx].inUse = true;
            spotEffect[lastIdx].type = EspotEffect.stampIn;
            spotEffect[lastIdx].timer = 0;
            spotEffect[lastIdx].speed = 4;

            spotEffect[lastIdx].txt = txt;
            spotEffect[lastIdx].sprite = sprite;

            spotEffect[lastIdx].playAlarm = false;
            spotEffect[lastIdx].center = center;
            spotEffect[lastIdx].drawBorder = drawBorder;

            if (sprite != null)
            {
                pos.X -= ((sprite.Width / 2) * finalScale);
                pos.Y -= ((sprite.Height / 2) * finalScale);
            }

            spotEffect[lastIdx].pos = pos;
            spotEffect[lastIdx].rot = rot;
            spotEffect[lastIdx].vel = Vector2.Zero;
            spotEffect[lastIdx].col = col;
            spotEffect[lastIdx].finalScale = finalScale;
            spotEffect[lastIdx].startDelay = startDelay;
        }

        /// <summary>
        /// Adds a one-second stamp-out that starts at startScale and grows while it fades. Unlike
        /// stamp-in, a sprite's pos is not re-centred, and center and drawBorder stay at their
        /// defaults because drawStampOut always centres text.
        /// </summary>
        public void doStampOutEffect(string txt, Texture2D sprite, Vector2 pos, Color col, float rot, float startScale, float startDelay, bool playAlarm)
        {
            spotEffect.Add(new CspotEffect(game));
            int lastIdx = spotEffect.Count - 1;

            spotEffect[lastIdx].inUse = true;
            spotEffect[lastIdx].type = EspotEffect.stampOut;
            spotEffect[lastIdx].timer = 0;
            spotEffect[lastIdx].speed = 1;

            spotEffect[lastIdx].txt = txt;
            spotEffect[lastIdx].sprite = sprite;
            spotEffect[lastIdx].pos = pos;
            spotEffect[lastIdx].rot = rot;
            spotEffect[lastIdx].vel = Vector2.Zero;
            spotEffect[lastIdx].col = col;
            spotEffect[lastIdx].finalScale = startScale;
            spotEffect[lastIdx].startDelay = startDelay;

            spotEffect[lastIdx].playAlarm = playAlarm;
        }

        /// <summary>
        /// Adds a five-second white banner near the bottom of the screen at (640,600). Achievements
        /// are drawn above all other effects.
        /// </summary>
        public void doAchievement(string txt)
        {
            spotEffect.Add(new CspotEffect(game));
            int lastIdx = spotEffect.Count - 1;

            spotEffect[lastIdx].inUse = true;
            spotEffect[lastIdx].type = EspotEffect.achievement;
            spotEffect[lastIdx].timer = 0;
            spotEffect[lastIdx].speed = 0.2f;       //0.2 for hold period

            spotEffect[lastIdx].txt = txt;
            spotEffect[lastIdx].sprite = null;
            spotEffect[lastIdx].pos = new Vector2(640, 600);
            spotEffect[lastIdx].rot = 0;
            spotEffect[lastIdx].vel = Vector2.Zero;
            spotEffect[lastIdx].col = game.colWhite;
            spotEffect[lastIdx].finalScale = 1.0f;
            spotEffect[lastIdx].startDelay = 0;

            spotEffect[lastIdx].playAlarm = false;
        }

        /// <summary>
        /// Adds an error banner at (640,560) lasting about 6.7 seconds. It has no start delay, so
        /// no sound plays.
        /// </summary>
        public void doError(string txt)
        {
            spotEffect.Add(new CspotEffect(game));
            int lastIdx = spotEffect.Count - 1;

            spotEffect[lastIdx].inUse = true;
            spotEffect[lastIdx].type = EspotEffect.error;
            spotEffect[lastIdx].timer = 0;
            spotEffect[lastIdx].speed = 0.15f;

            spotEffect[lastIdx].txt = txt;
            spotEffect[lastIdx].sprite = null;
            spotEffect[lastIdx].pos = new Vector2(640, 560);
            spotEffect[lastIdx].rot = 0;
            spotEffect[lastIdx].vel = Vector2.Zero;
            spotEffect[lastIdx].col = game.colWhite;
            spotEffect[lastIdx].finalScale = 1.0f;
            spotEffect[lastIdx].startDelay = 0;

            spotEffect[lastIdx].playAlarm = false;
        }

        /// <summary>
        /// Removes every effect except errors, including finished stamp-ins still on screen and
        /// achievements. An error notice therefore survives a screen change. Stepping t back after
        /// each removal keeps the following entry from being skipped.
        /// </summary>
        public void clearSpotEffects()
        {
            int t;
            for (t = 0; t < spotEffect.Count; t++)
            {
                if (spotEffect[t].type != EspotEffect.error)
                {
                    spotEffect.RemoveAt(t);
                    t--;
                }
            }
        }

        #endregion
    }

    #endregion
}

/*
 * Provides three gamepad-driven UI screens: a scrolling list menu, the end-of-track results
 * screen, and an exit prompt, all working through the shared Game1 object. CUIMenu keeps a list of
 * CmenuItem rows. Its process() scrolls the list, latches A/B presses and moves the selection with
 * auto-repeat. Its draw() paints a selection highlight with a spectrum strip, then the rows
 * clipped to the menu's own viewport. CgameOverUI queues timed stamp effects for the track results
 * and can follow them with an album summary page. CexitTheVizUI asks for confirmation before
 * calling game.Exit().
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace AudioGame
{
    /// <summary>
    /// One menu row: a value returned to the caller, a main line, an optional smaller sub line,
    /// alignment and colour.
    /// </summary>
    public class CmenuItem
    {
        private int val;
        private string txt;
        private string subTxt;
        private Microsoft.Xna.Framework.Color col;
        /// <summary>
        /// Highlight amount from 0 to 1. CUIMenu.draw animates it and uses it for alpha, text scale
        /// and indent; addItem starts it at 0.
        /// </summary>
        public float lerp;
        private bool centered;

        public int getVal() { return val; }
        public void setVal(int v) { val = v; }
        public string getTxt() { return txt; }
        public void setTxt(string t) { txt = t; }
        public string getSubTxt() { return subTxt; }
        public void setSubTxt(string t) { subTxt = t; }
        public void setCentered(bool val) { centered = val; }
        public bool getCentered() { return centered; }
        public void setColour(Microsoft.Xna.Framework.Color ncol) { col = ncol; }
        public Microsoft.Xna.Framework.Color getColour() { return col; }
    }


    /// <summary>
    /// A vertical menu laid out in 1280-wide virtual units and scaled to the screen in draw().
    /// process() must run each frame for scrolling and input, and draw() must be called while
    /// game.spriteBatch is already begun.
    /// </summary>
    public class CUIMenu
    {
        #region VARIABLES

        private Game1 game;
        private Microsoft.Xna.Framework.Vector2 position;
        private Microsoft.Xna.Framework.Vector2 size;

        /// <summary>
        /// Index of the highlighted row; process() and draw() pull it back into range when the item
        /// count shrinks.
        /// </summary>
        private int selectIdx;
        /// <summary>
        /// Eased vertical offset in virtual pixels that moves the selected row toward the menu's
        /// vertical centre.
        /// </summary>
        private float scrollY;

        private bool active;

        /// <summary>
        /// defv keeps the full-screen viewport so it can be restored; v is the clipping viewport of
        /// the menu, rebuilt on every draw.
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.Viewport defv;
        private Microsoft.Xna.Framework.Graphics.Viewport v;

        /// <summary>
        /// moveTimer counts down to the next auto-repeat step; moveTimerMax is the current repeat
        /// delay, which shrinks while a direction is held.
        /// </summary>
        private float moveTimer, moveTimerMax;

        /// <summary>
        /// The *Down flags record that the button went down; the *Pressed flags latch once it has
        /// been released again and stay set until clearButtonPress().
        /// </summary>
        private bool selectButtonDown, selectPressed, backButtonDown, backPressed;

        List<CmenuItem> item = new List<CmenuItem>();

        private bool bdrawHighlight;

        #endregion
        #region PROPERTIES

        public void setDrawHighlight(bool val) { bdrawHighlight = val; }
        public bool getDrawHighlight() { return bdrawHighlight; }

        public Microsoft.Xna.Framework.Vector2 getPos() { return position; }
        public Microsoft.Xna.Framework.Vector2 getSize() { return size; }

        /// <summary>
        /// Throws if the menu has no items, because the List indexer rejects index 0 on an empty
        /// list.
        /// </summary>
        public CmenuItem getSelectedItem() { return item[selectIdx]; }

        public CmenuItem getItem(int i) { return item[i]; }

        /// <summary>
        /// An inactive menu still scrolls and draws, with dimmer rows and highlight and no
        /// spectrum, but process() ignores input.
        /// </summary>
        public void setActive(bool a) { active = a; }
        public bool getActive() { return active; }


        #endregion
        #region CONSTRUCTORS & INIT

        /// <summary>
        /// Defaults: a 500x500 menu at the origin, active, highlight on, and a first repeat delay
        /// of 0.2 s.
        /// </summary>
        public CUIMenu(Game1 gamePtr)
        {
            game = gamePtr;
            active = true;
            position.X = 0;
            position.Y = 0;
            size.X = 500;
            size.Y = 500;

            moveTimer = 0;
            moveTimerMax = 0.2f;

            selectButtonDown = false;
            selectPressed = false;
            backButtonDown = false;
            backPressed = false;

            bdrawHighlight = true;
        }

        public int getNumItems()
        {
            return item.Count;
        }

        /// <summary>
        /// Values are virtual units; draw() multiplies them by game.screenScaleX/Y when it builds
        /// the clipping viewport.
        /// </summary>
        public void setPosSize(int xp, int yp, int sx, int sy)
        {
            position.X = xp;
            position.Y = yp;
            size.X = sx;
            size.Y = sy;
        }
        #endregion
        #region FUNCTIONS

        /// <summary>
        /// Must be called after a latched press has been handled; otherwise
        /// isSelectPressed/isBackPressed keep returning true on later frames.
        /// </summary>
        public void clearButtonPress()
        {
            selectButtonDown = false;
            selectPressed = false;
            backButtonDown = false;
            backPressed = false;
        }

        /// <summary>
        /// True from the frame the button is released after being held, until clearButtonPress().
        /// </summary>
        public bool isSelectPressed() { return selectPressed; }
        public bool isBackPressed() { return backPressed; }

        

        /// <summary>
        /// Eases the scroll first, so inactive menus settle too. It then detects A/B presses on pad
        /// 0 and moves the selection with accelerating auto-repeat while up or down is held.
        /// </summary>
        public void process()
        {


            // scroll to selection
            int pos = 0;
            // Adds up the height of every row above the selection, using the same 50 and 50+45 row
            // heights that draw() advances by. Example: a selection at index 3 with one sub-lined
            // row above it gives 50+95+50 = 195.
            for (int idx = 0; idx < selectIdx && idx < item.Count; idx++)
            {
                // A null sub text counts as none, as in draw().
                if (string.IsNullOrEmpty(item[idx].getSubTxt()))
                {
                    pos += 50;
                }
                else
                {
                    pos += 95;
                }
            }

            // Each call covers 30% of the remaining distance. Going from 0 toward 195 gives 58.5,
            // then about 99.5, and so on.
            scrollY += (pos - scrollY) * 0.3f;

            if (!active) { return; }

            // Keeps the selection in range after items are removed; with no items it stays 0.
            selectIdx = Math.Max(0, Math.Min(selectIdx, item.Count - 1));

            // A press counts only once the button has gone down and then come up again. Holding A
            // over a menu change therefore does not trigger a select until the release.
            if (!selectButtonDown && game.padState[0].IsButtonDown(Buttons.A)) { selectButtonDown = true; }
            if ((selectButtonDown) && (!game.padState[0].IsButtonDown(Buttons.A))) { selectPressed = true; }
            if (!backButtonDown && game.padState[0].IsButtonDown(Buttons.B)) { backButtonDown = true; }
            if ((backButtonDown) && (!game.padState[0].IsButtonDown(Buttons.B))) { backPressed = true; }

            // Up is checked first, so it wins when up and down are both held. A stick deflection
            // past 0.25 counts the same as the D-pad.
            if (game.padState[0].DPad.Up == ButtonState.Pressed ||
                game.padState[0].ThumbSticks.Left.Y > 0.25f)
            {
                // moveTimer is 0 when a hold begins, so the first step happens on the first frame.
                // The next waits moveTimerMax seconds of non-paused time.
                moveTimer -= game.nonPauseFrameTime;
                if (moveTimer < 0)
                {
                    // The tick sounds only when the selection can really move, not when it is
                    // pinned at the top.
                    if (selectIdx > 0) { game.audioMgr.playUi1(); }
                    selectIdx--;
                    selectIdx = Math.Max(0, selectIdx);

                    moveTimer = moveTimerMax;

                    // Each repeat shortens the delay by 0.02 s, down to 0.002 s: 0.2, 0.18, 0.16
                    // and so on, reaching the floor after about ten steps.
                    moveTimerMax -= 0.02f;
                    moveTimerMax = Math.Max(0.002f, moveTimerMax);
                }
            }
            else if (game.padState[0].DPad.Down == ButtonState.Pressed ||
                     game.padState[0].ThumbSticks.Left.Y < -0.25f)
            {
                moveTimer -= game.nonPauseFrameTime;
                if (moveTimer < 0)
                {
                    // As with up, the sound plays only if there is a row below to move to.
                    if (selectIdx < item.Count - 1) { game.audioMgr.playUi1(); }
                    selectIdx++;
                    selectIdx = Math.Min(selectIdx, item.Count - 1);

                    moveTimer = moveTimerMax;

                    moveTimerMax -= 0.02f;
                    moveTimerMax = Math.Max(0.002f, moveTimerMax);
                }
            }
            else
            {
                // With no direction held, the next press moves at once and the repeat delay goes
                // back to 0.2 s.
                moveTimer = 0;
                moveTimerMax = 0.2f;
            }
        }

        /// <summary>
        /// Draws the highlight in full-screen coordinates, then swaps in the menu viewport so that
        /// row text is clipped to the menu rectangle. It then restores the full-screen viewport and
        /// leaves spriteBatch begun again, as it found it.
        /// </summary>
        public void draw()
        {
            Microsoft.Xna.Framework.Vector2 cp = Microsoft.Xna.Framework.Vector2.Zero; //center point
            Microsoft.Xna.Framework.Vector2 pos; // temp pos on screen

            Microsoft.Xna.Framework.Color col;
            col = game.colWhite;

            // An empty menu draws nothing; drawHighlight needs a selected item to read its colour.
            if (item.Count == 0) { return; }

            selectIdx = Math.Min(selectIdx, item.Count - 1);


            // The current viewport is saved before v is altered so it can be restored at the end.
            defv = game.GraphicsDevice.Viewport;
            v = game.GraphicsDevice.Viewport;

            // Virtual position and size are turned into device pixels; the text drawn afterwards
            // uses virtual coordinates relative to this viewport.
            v.X = (int)(this.position.X * game.screenScaleX);
            v.Y = (int)(this.position.Y * game.screenScaleY);
            v.Width = (int)(this.size.X * game.screenScaleX);
            v.Height = (int)(this.size.Y * game.screenScaleY);

            // Rows start at the vertical middle, and scrollY pulls them up, so the selected row
            // sits at the centre.
            cp.Y = this.size.Y / 2;


            // draw highlight
            Microsoft.Xna.Framework.Vector2 pos2 = cp;

            // The highlight band spans the full menu width and is 70 units tall.
            Microsoft.Xna.Framework.Vector2 scale = new Microsoft.Xna.Framework.Vector2(size.X, 70);

            if (bdrawHighlight)
            {
                Microsoft.Xna.Framework.Vector2 pos3 = pos2;
                // The highlight is drawn before the viewport switch, so it needs the menu's screen
                // offset added.
                pos3.X += position.X;
                pos3.Y += position.Y;
                drawHighlight(pos3, scale);
            }

            //end 2d mode
            game.spriteBatch.End();

            // draw clipped to the menu viewport
            game.GraphicsDevice.Viewport = v;
            // SpriteBatch defers drawing until End, so the batch is ended and begun again around
            // the viewport change. The highlight then draws full-screen and only the rows are
            // clipped.
            game.spriteBatch.Begin();

            // draw menu items 
            cp.X += 10;
            // Rows are indented 10 units; subtracting the eased scroll places the selected row
            // near the centre line.
            cp.Y += -scrollY;
            if (active)
            {
                col.A = 150;
            }
            else
            {
                col.A = 50;
            }

            int idx = -1;
            float inc;
            // Per-item colour replaces col on every pass, and the selected row's lerp rises while
            // all other rows fade.
            foreach (CmenuItem menuItem in item)
            {
                col = menuItem.getColour();
                idx++;
                // The selected row reaches full highlight in ten draws (+0.1 each). Other rows
                // decay by 5% per draw, approaching 0 gradually.
                if (idx == selectIdx)
                {
                    if (menuItem.lerp < 1) { menuItem.lerp += 0.1f; }
                    menuItem.lerp = Math.Min(1, menuItem.lerp);
                }
                else
                {
                    if (menuItem.lerp > 0) { menuItem.lerp *= 0.95f; }
                }

                if (active)
                {
                    // Alpha runs from 70 to 255 with lerp: a lerp of 0.5 gives 162.5, truncated to
                    // 162.
                    col.A = (byte)Microsoft.Xna.Framework.MathHelper.Lerp(70, 255, menuItem.lerp);
                }
                else
                {
                    col.A = (byte)40;
                }

                
                // the string
                if (menuItem.getCentered()) { cp.X = size.X / 2; }
                pos = cp;
                // Left-aligned rows slide right by up to 20 units as they become highlighted;
                // centred rows do not move.
                if (!menuItem.getCentered()) { pos.X += 20 * menuItem.lerp; }

                // The main text scales from 0.8 to 1.0 with the highlight.
                inc = 0.8f + (menuItem.lerp * 0.2f);
                // Rows whose anchor lies outside 0..size.Y are skipped; rows that straddle the
                // edge are cut by the viewport.
                if (cp.Y >= 0 && cp.Y <= size.Y)
                {
                    game.drawString(menuItem.getTxt(),
                                    pos,
                                    0,
                                    col, inc, menuItem.getCentered(), false, true, false);
                }


                // Every row takes 50 units. A row with a sub line adds 45 more, matching the 95
                // used in process().
                cp.Y += 50;

                if (menuItem.getCentered()) { cp.X = size.X / 2; }
                pos = cp;
                if (!menuItem.getCentered()) { pos.X += 20 * menuItem.lerp; }

                if (menuItem.getSubTxt() != null && menuItem.getSubTxt() != "")
                {
                    // The sub line scales from 0.5 to 0.6 with the highlight.
                    inc = (0.5f + (menuItem.lerp * 0.1f));
                    if (cp.Y >= 0 && cp.Y <= size.Y)
                    {
                        game.drawString(menuItem.getSubTxt(),
                                        pos,
                                        0,
                                        col, inc, menuItem.getCentered(), false, true, false);
                    }

                    cp.Y += 45;

                }
            }

            //  set back to full screen
            game.spriteBatch.End();
            // The full-screen viewport is restored and a batch left open for the caller's later
            // drawing.
            game.GraphicsDevice.Viewport = defv;
            game.spriteBatch.Begin();
        }

        /// <summary>
        /// Appends a row; the selection and scroll are left unchanged.
        /// </summary>
        public void addItem(int val, string txt, string subTxt, bool centered, Microsoft.Xna.Framework.Color col)
        {
            item.Add(new CmenuItem());
            int idx = item.Count - 1;
            item[idx].setVal(val);
            item[idx].setTxt(txt);
            item[idx].setSubTxt(subTxt);
            item[idx].setCentered(centered);
            item[idx].setColour(col);
            item[idx].lerp = 0;
        }

        /// <summary>
        /// Leaves selectIdx as it is; process() and draw() clamp it the next time they run.
        /// </summary>
        public void clearMenuItems()
        {
            item.Clear();
        }

        public int getSelectIdx() { return selectIdx; }
        /// <summary>
        /// Not checked here: an out-of-range index is clamped later by process() or draw(), but
        /// getSelectedItem() before then would throw.
        /// </summary>
        public void setSelectIdx(int idx) { selectIdx = idx; }


        /// <summary>
        /// Draws two horizontal bars across the menu width just below the centre. When the menu is
        /// active it also draws a 512-column mirrored spectrum of game.music with particle bursts
        /// on strong bins. Callers must ensure the menu has items.
        /// </summary>
        private void drawHighlight(Microsoft.Xna.Framework.Vector2 pos, Microsoft.Xna.Framework.Vector2 scale)
        {
            // scale is 1 'band' wide and 1 unit high
            float inc = scale.X / 512.0f;

            Microsoft.Xna.Framework.Vector2 pos2 = Microsoft.Xna.Framework.Vector2.Zero;
            Microsoft.Xna.Framework.Vector2 s;
            Microsoft.Xna.Framework.Color col;
            // The bars take the selected row's colour and are made faint.
            col = item[selectIdx].getColour();

            pos.Y -= 8;

            pos.Y += scale.Y / 2;

            if (active)
            {
                col.A = 40;
            }
            else
            {
                col.A = 20;
            }

            // The first bar is 10 units tall and the second 4 units tall, both on the same centre
            // line.
            s = scale;
            s.Y = 10;

            pos.Y -= 5;
            game.sysSpriteDraw(game.sprSheetTex,
                            pos,
                            game.spriteMgr.getSpriteRect(Esprite.whitePixel),
                            col,
                            0,
                            Microsoft.Xna.Framework.Vector2.Zero,
                            s,
                            Microsoft.Xna.Framework.Graphics.SpriteEffects.None);

            pos.Y += 5;

            s.Y = 4;

            pos.Y -= 2;
            game.sysSpriteDraw(game.sprSheetTex,
                            pos,
                            game.spriteMgr.getSpriteRect(Esprite.whitePixel),
                            col,
                            0,
                            Microsoft.Xna.Framework.Vector2.Zero,
                            s,
                            Microsoft.Xna.Framework.Graphics.SpriteEffects.None);

            pos.Y += 2;

            int i;
            int freqIdx;
            // The spectrum is drawn only when active; when inactive this loop still runs 512 times
            // but draws nothing.
            for (i = 0; i < 512; i++)
            {
                if (active)
                {
                    // Columns are mirrored and inverted so that index 0 sits in the middle and 255
                    // at both edges. For example i=0 gives 255, i=255 and i=256 give 0, and i=511
                    // gives 255.
                    if (i > 255) { freqIdx = 256 - (i - 255); }
                    else
                    {
                        freqIdx = i;
                    }

                    freqIdx = 255 - freqIdx;

                    pos2.X = ((float)(i) * inc) + pos.X;
                    pos2.Y = pos.Y;
                    s.X = inc - 1;
                    // Height is (power*1.9) to the fourth power, which exaggerates peaks: a power
                    // of 0.5 gives 0.95^4, about 0.81.
                    s.Y = game.music.getFreqPower(freqIdx) * 1.9f;
                    s.Y = s.Y * s.Y;
                    s.Y = s.Y * s.Y;

                    // A wide glow sprite is drawn first, then a photon at half that height in
                    // another colour, both almost transparent.
                    col = game.music.getSamplePowerColor(freqIdx, 3);
                    col.A = (byte)15;
                    game.spriteDraw(game.sprSheetTex,
                                    pos2,
                                    col,
                                    0,
                                    s.Y,
                                    false,
                                    i % 4 == 0,
                                    25,
                                    Esprite.photon2);

                    s.Y /= 2;
                    col = game.music.getSamplePowerColor(freqIdx, 1);
                    col.A = (byte)15;
                    game.spriteDraw(game.sprSheetTex,
                                    pos2,
                                    col,
                                    0,
                                    s.Y,
                                    false,
                                    false,
                                    0,
                                    Esprite.photon);

                    // For bins whose sample power is above 0.6, each Next(5) draw that returns 0
                    // spawns a pair of effects in opposite directions.
                    if (game.music.getSamplePower(freqIdx) > 0.6f)
                    {
                        if (game.rand.Next(5) == 0)
                        {
                            game.effectMgr.thrustExplo(pos2, 0);
                            game.effectMgr.thrustExplo(pos2, (float)Math.PI);
                        }

                        if (game.rand.Next(5) == 0)
                        {
                            game.effectMgr.thrustDebris(pos2, Microsoft.Xna.Framework.Vector2.UnitY);
                            game.effectMgr.thrustDebris(pos2, -Microsoft.Xna.Framework.Vector2.UnitY);
                        }
                    }
                }
            }
        }



        #endregion
    }

    /// <summary>
    /// Results screen for the end of a track. openGameOver queues the track results. process() lets
    /// A either open the album page once or move on to the Rank mode, and lets X post a score
    /// message.
    /// </summary>
    public class CgameOverUI
    {
        Game1 game;

        /// <summary>
        /// newTrackHighScore is set by openGameOver and read by openGameOverAlbum. showAlbum says
        /// an album page is due, and showingAlbum says it has already been opened.
        /// </summary>
        bool newTrackHighScore = false;
        bool showingAlbum = false;
        bool showAlbum = false;
        

        public CgameOverUI(Game1 gamePtr)
        {
            game = gamePtr;
            
        }

        /// <summary>
        /// Queues stamp-in effects with rising fade times so the lines appear one after another
        /// down the screen at x=640. It also compares this run with the song's stored percent and
        /// score to decide which "new" labels show and whether an album page follows.
        /// </summary>
        public void openGameOver()
        {
            Microsoft.Xna.Framework.Vector2 pos = Microsoft.Xna.Framework.Vector2.Zero;
            string str = game.gameMgr.score.ToString();
            float fadeTime = 0.5f;
            int linePad = 100;
            int valPad = 60;

            // If checkMediaLibrary returns false, nothing is queued and the flags keep their
            // previous values.
            if (!game.music.checkMediaLibrary(true)) { return; }

            Microsoft.Xna.Framework.Media.MediaPlayer.Volume = 1.0f * game.masterVolume;

            game.colourMgr.createNewColours();

            game.buttonBarUI.setButton(Ebuttons.A, true, strings.Continue);

            if (game.isSignedIntoLive())
            {
                game.buttonBarUI.setButton(Ebuttons.X, true, "BRAG ABOUT HIGH SCORE");
            }

            // The flags are reset on every open so an earlier result cannot carry over into this
            // screen.
            newTrackHighScore = false;
            showAlbum = false;
            showingAlbum = false;
            game.rankUI.showAlbumCleared = false;

            // game over
            if (game.gameMgr.getPercentComplete() == 1.0f)
            {
                // Only an exact 1.0 completion counts as cleared and adds to the cleared-tracks
                // statistic.
                str = strings.TrackCleared;
                game.statsMgr.incTracksCleared();
            }
            else
            {
                str = strings.GameOver;
            }

            pos.X = 640;
            pos.Y = game.safeY + 30;
            game.spotEffectMgr.doStampInEffect(str,
                                                null,
                                                pos,
                                                game.colTitle,
                                                0, 1.2f,
                                                fadeTime,
                                                true, true);

            // A null song title is shown as an empty line.
            str = game.music.getCurrSongTitleFast() ?? "";
            pos.X = 640;
            pos.Y += 50;
            game.spotEffectMgr.doStampInEffect(str,
                                                null,
                                                pos,
                                                game.colBody,
                                                0, 0.5f,
                                                fadeTime,
                                                true, false);


            fadeTime += 1.0f;

            pos.Y += linePad;

            str = strings.Rating;
            game.spotEffectMgr.doStampInEffect(str,
                                                null,
                                                pos,
                                                game.colBody,
                                                0, 0.5f,
                                                fadeTime,
                                                true, false);

            pos.Y += valPad;

            fadeTime += 0.25f;

            // The percent is truncated, not rounded: 0.876 shows as "87%".
            str = (int)(game.gameMgr.getPercentComplete() * 100.0f) + "%";
            game.spotEffectMgr.doStampInEffect(str,
                                                null,
                                                pos,
                                                game.colTitle,
                                                -0.1f, 2,
                                                fadeTime,
                                                true, false);

            pos.Y += valPad;

            // The label appears only when this run beats the stored song percent; the spot below
            // it stays empty otherwise.
            if (game.gameMgr.getPercentComplete() > game.music.getCurrSongPercentComplete())
            {
                str = strings.NewRating;
                fadeTime += 0.25f;
                game.spotEffectMgr.doStampInEffect(str,
                                                    null,
                                                    pos,
                                                    game.colBody,
                                                    0, 0.5f,
                                                    fadeTime,
                                                    true, false);
            }

            str = strings.Score_lwr;
            pos.Y += linePad;
            fadeTime += 1.0f;
            game.spotEffectMgr.doStampInEffect(str,
                                                null,
                                                pos,
                                                game.colBody,
                                                0, 0.5f,
                                                fadeTime,
                                                true, false);

            pos.Y += valPad + 10;

            str = game.gameMgr.score.ToString();
            game.convertNumToScore(ref str);

            fadeTime += 0.25f;
            game.spotEffectMgr.doStampInEffect(str,
                                                null,
                                                pos,
                                                game.colTitle,
                                                -0.1f, 2,
                                                fadeTime,
                                                true, false);

            pos.Y += valPad;

            // This also records newTrackHighScore, which openGameOverAlbum needs to work out the
            // new album total.
            if (game.gameMgr.score > game.music.getCurrSongScore())
            {
                newTrackHighScore = true;
                str = strings.NewHighScore;
                fadeTime += 0.25f;
                game.spotEffectMgr.doStampInEffect(str,
                                                    null,
                                                    pos,
                                                    game.colBody,
                                                    0, 0.5f,
                                                    fadeTime,
                                                    true, false);
            }

            // check if album stats are to be displayed
            if (game.music.hasAblumPercentCompletetImproved(game.gameMgr.getPercentComplete()) ||
                newTrackHighScore)
            {
                // process() shows the album page on the next A press.
                showAlbum = true;
            }
        }

        /// <summary>
        /// Replaces the track results with album results. It relies on newTrackHighScore from the
        /// openGameOver call before it, and may mark the album cleared and grant the million-point
        /// achievement.
        /// </summary>
        public void openGameOverAlbum()
        {
            Microsoft.Xna.Framework.Vector2 pos = Microsoft.Xna.Framework.Vector2.Zero;
            string str = game.gameMgr.score.ToString();
            float fadeTime = 0;
            int linePad = 100;
            int valPad = 60;

            if (!game.music.checkMediaLibrary(true)) { return; }

            // album data


            pos.X = 640;
            pos.Y = game.safeY + 50;
            // Existing stamps are cleared first so the album page does not overlap the track page;
            // fades start again at 0.
            game.spotEffectMgr.clearSpotEffects();
            str = strings.NewAlbumScore;
            game.spotEffectMgr.doStampInEffect(str,
                                                null,
                                                pos,
                                                game.colTitle,
                                                0, 1.0f,
                                                fadeTime,
                                                true, true);

            pos.Y += 50;
            str = game.music.getCurrSongAlbum();
            fadeTime += 0.25f;
            game.spotEffectMgr.doStampInEffect(str,
                                                null,
                                                pos,
                                                game.colBody,
                                                0, 0.5f,
                                                fadeTime,
                                                true, false);





            pos.Y += linePad;

            // newPercent comes from game.music, given this run's completion; it is both displayed
            // and compared with the stored album percent.
            float newPercent = game.music.getImprovedAlbumPercentComplete(game.gameMgr.getPercentComplete());

            bool newRank = false;
            if (game.music.hasAblumPercentCompletetImproved(newPercent))
            {
                newRank = true;
                // An album counts as cleared only when the improved percent is exactly 1.0; that
                // sets the rank screen flag and the statistic.
                if(newPercent == 1.0f)
                {
                    game.rankUI.showAlbumCleared = true;
                    game.statsMgr.incAlbumsCleared();

                }
            }

            str = strings.AlbumRating;
            fadeTime += 1.0f;
            game.spotEffectMgr.doStampInEffect(str,
                                                null,
                                                pos,
                                                game.colBody,
                                                0, 0.5f,
                                                fadeTime,
                                                true, false);

            str = (int)(newPercent * 100.0f) + "%";
            pos.Y += valPad;
            fadeTime += 0.25f;
            game.spotEffectMgr.doStampInEffect(str,
                                                null,
                                                pos,
                                                game.colTitle,
                                                -0.1f, 2,
                                                fadeTime,
                                                true, false);

            pos.Y += valPad;

            if (newRank)
            {
                str = strings.NewRating;
                fadeTime += 0.25f;
                game.spotEffectMgr.doStampInEffect(str,
                                                    null,
                                                    pos,
                                                    game.colBody,
                                                    0, 0.5f,
                                                    fadeTime,
                                                    true, false);
            }




            pos.Y += linePad;

            fadeTime += 1.0f;
            str = strings.AlbumScore;
            game.spotEffectMgr.doStampInEffect(str,
                                                null,
                                                pos,
                                                game.colBody,
                                                0, 0.5f,
                                                fadeTime,
                                                true, false);

            pos.Y += valPad + 10;

            // The new total swaps this song's stored score for the run's score, only when the run
            // beat it. Example: total 500000, old song 40000, new 55000 gives 555000.
            int albumScore = game.music.getCurrAlbumTotalScore();
            int albumScoreNew = game.music.getCurrAlbumTotalScore();
            if(newTrackHighScore)
            {
                albumScoreNew -= game.music.getCurrSongScore();
                albumScoreNew += game.gameMgr.score;
            }

            // Strictly greater than one million; a total of exactly 1000000 does not qualify.
            if (albumScoreNew > 1000000)
            {
                game.achievementMgr.setMillionAlbum();
            }

            str = albumScoreNew.ToString();

            game.convertNumToScore(ref str);

            fadeTime += 0.25f;
            game.spotEffectMgr.doStampInEffect(str,
                                                null,
                                                pos,
                                                game.colTitle,
                                                -0.1f, 2,
                                                fadeTime,
                                                true, false);


            pos.Y += valPad;

            // This can only be true after a new track high score, because otherwise both totals
            // are equal.
            if (albumScoreNew > albumScore)
            {
                str = strings.NewHighScore;
                fadeTime += 0.25f;
                game.spotEffectMgr.doStampInEffect(str,
                                                    null,
                                                    pos,
                                                    game.colBody,
                                                    0, 0.5f,
                                                    fadeTime,
                                                    true, false);
            }



        }

        /// <summary>
        /// Acts on release edges by comparing padState with oldPadState for pad 0. The first A
        /// press opens a pending album page and returns; a later A press moves to Rank mode.
        /// </summary>
        public void process()
        {
            // continue (dpad and A)
            if (game.padState[0].Buttons.A == ButtonState.Released &&
                game.oldPadState[0].Buttons.A == ButtonState.Pressed)
            {
                game.audioMgr.playUiSelect();

                // showingAlbum stops the album page from being rebuilt, so the second A press
                // moves on to Rank.
                if (showAlbum && !showingAlbum)
                {
                    openGameOverAlbum();
                    showingAlbum = true;
                    return;
                }
                else
                {
                    game.setGameMode(EgameMode.Rank);
                }
                
            }

            // brag about score (X)
            if (game.padState[0].Buttons.X == ButtonState.Released &&
                game.oldPadState[0].Buttons.X == ButtonState.Pressed)
            {
                // The compose message is offered only when signed in and when the Guide is not
                // already on screen.
                if (game.isSignedIntoLive()
                    && !Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                {
                    // Any exception from building or showing the message is swallowed, and the
                    // screen continues as if X had not been pressed.
                    try
                    {
                        string message;
                        string scoreStr = game.gameMgr.score.ToString();
                        game.convertNumToScore(ref scoreStr);

                        message = "Playing Beat Hazard:\n\nI just scored " + scoreStr + " on " + game.music.getCurrSongTitleFast() + ".\n\nBeat that!\nFind it on Indie Games";

                        Microsoft.Xna.Framework.GamerServices.Guide.ShowComposeMessage(game.playerIndex[0], message, null);
                    }
                    catch
                    {
                    }
                }
            }
        }
        
        
        public void draw()
        {
            game.pressStartUI.drawAllCoolShit();
        }
    }

    /// <summary>
    /// Exit confirmation screen: B returns to the press-start mode and A quits. In trial mode, A
    /// must be pressed four times before the game exits.
    /// </summary>
    public class CexitTheVizUI
    {
        Game1 game;

        float timer;

        /// <summary>
        /// Count of A presses in trial mode; presses 1 to 3 each stamp one of the game.bye images,
        /// and press 4 exits.
        /// </summary>
        int n;

        public CexitTheVizUI(Game1 gamePtr)
        {
            game = gamePtr;
        }

        /// <summary>
        /// Resets the press count and input delay, then queues the header stamps and the A/B button
        /// labels.
        /// </summary>
        public void openExitTheVizScreen()
        {
            float midx = 1280/2;

            n = 0;
            timer = 0;

            game.spotEffectMgr.doStampInEffect("BEAT HAZARD THE GAME",
                                                null,
                                                new Microsoft.Xna.Framework.Vector2(midx, game.safeY + 20),
                                                game.colTitle,
                                                0, 1.0f,
                                                0.2f,
                                                true, true);

            game.buttonBarUI.setButton(Ebuttons.A, true, "BYE");
            game.buttonBarUI.setButton(Ebuttons.B, true, "I CHANGED MY MIND");

            game.spotEffectMgr.doStampInEffect("Have you tried this?",
                                                null,
                                                new Microsoft.Xna.Framework.Vector2(640, 150),
                                                game.colWhite,
                                                0, 0.8f,
                                                0,
                                                true, false);


        }

        /// <summary>
        /// Input is ignored until 0.75 s of frameTimeX have built up since the screen opened or
        /// since the last A press.
        /// </summary>
        public void process()
        {
            float midy = 360;
            float midx = 1280 / 2;
            timer += game.frameTimeX;

            // minimum time till can pick
            if (timer < 0.75f) { return; }

            // back to press start (B)
            if (game.oldPadState[0].Buttons.B == ButtonState.Pressed &&
                game.padState[0].Buttons.B == ButtonState.Released)
            {
                // Both buttons are tested on the same frame, so B and A released together run both
                // branches.
                game.setGameMode(EgameMode.PressStart);
            }

            // exit game (A)
            if (game.oldPadState[0].Buttons.A == ButtonState.Pressed &&
                game.padState[0].Buttons.A == ButtonState.Released)
            {
                // Resetting the timer makes each trial-mode A press wait another 0.75 s before the
                // next one counts.
                timer = 0;

                // Outside trial mode, A exits at once.
                if (game.isTrialMode)
                {
                    n++;
                    if (n == 1)
                    {
                        game.spotEffectMgr.doStampInEffect(
                            "",
                            game.bye[0],
                            new Microsoft.Xna.Framework.Vector2(midx, midy + 20),
                            game.colWhite, 0.02f, 0.8f, 0.5f, true, false);
                    }

                    if (n == 2)
                    {
                        game.spotEffectMgr.doStampInEffect(
                            "",
                            game.bye[1],
                            new Microsoft.Xna.Framework.Vector2(midx, midy - 10),
                            game.colWhite, -0.04f, 0.8f, 0.01f, true, false);
                    }

                    if (n == 3)
                    {
                        game.spotEffectMgr.doStampInEffect(
                            "",
                            game.bye[2],
                            new Microsoft.Xna.Framework.Vector2(midx + 40, midy - 35),
                            game.colWhite, 0.06f, 0.8f, 0.01f, true, false);
                    }

                    if (n == 4)
                    {
                        game.Exit();
                    }
                }
                else
                {
                    game.Exit();
                }
            }
        }

        public void draw()
        {
            game.pressStartUI.drawAllCoolShit();
        }
    }
}        

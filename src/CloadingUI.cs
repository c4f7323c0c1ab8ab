/*
 * Shows a progress bar while the music library's albums are processed one at a time, one album per
 * drawn frame. openLoadingScreen stamps the heading, sets the total and resets the timers and
 * flags. process calls buildAlbumInfo for the next index only after draw has cleared waitDraw, and
 * switches to the main menu once every index is done. draw renders the bar from the scanned and
 * total counts. After five seconds, a B press followed by a release skips the rest.
 */
namespace AudioGame
{
    #region Using Statements
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
    #endregion

    public class CloadingUI
    {
        private Game1 game;

        private float timer;
        private bool waitDraw;
        private bool backDown;

        private float skipTimer;
        private bool addSkip;

        int numScanned;
        int numToScan;

        const int loadWidth = 780;
        const int loadXpos = 250;
        const int loadHeight = 460;

        public void setNumToScan(int n) { numToScan = n; }
        public void setNumScanned(int n) { numScanned = n; }

        // Constructor
        public CloadingUI(Game1 gamePtr)
        {
            // Keep ptr to game
            game = gamePtr;
        }

        // Stuff
        public void openLoadingScreen()
        {            
            Color c = game.colWhite;
            float yy = 360 + 0;
                       
            game.spotEffectMgr.doStampInEffect(strings.Scanning, null, new Vector2(640, yy), game.colTitle, 0, 1.2f, 0, true, false);

            numScanned = 0;
            try
            {
                // One more than the album count, so buildAlbumInfo is called with indices 0
                // through Count. If reading the library throws, the lost-library handler runs and
                // the timers and flags are left as they were.
                numToScan = game.music.mediaLibrary.Albums.Count + 1;
            }
            catch (Exception)
            {
                game.music.PCMediaLibraryLost();
                return;
            }

            // Short delay before the first album is processed.
            timer = 0.15f;
            waitDraw = true;
            addSkip = false;
            skipTimer = 0;
            backDown = false;
        }

        // Process
        public void process()
        {
            skipTimer+= game.frameTimeX;
            // Once five seconds pass, the skip button is shown, and it is set again on every later
            // frame.
            if (skipTimer > 5)
            {
                addSkip = true;
                game.buttonBarUI.setButton(Ebuttons.B, true, strings.SkipScan);                
            }

            if (timer > 0)
            {
                timer -= game.frameTimeX;
                return;
            }
            else
            {
                // Wait till we've drawn
                if (waitDraw)
                {
                    // Only draw clears waitDraw, so each album is processed after at least one
                    // frame has been drawn, letting the bar advance visibly.
                    return;
                }
                                
                game.music.buildAlbumInfo(numScanned);
                numScanned++;

                waitDraw = true;

                // numScanned rises by exactly one per pass, so the equality check is reached when
                // the last index is done.
                if (numToScan == numScanned)
                {
                    game.setGameMode(EgameMode.MainMenu);
                }
                                
                // Skip
                if (addSkip)
                {
                    // B must be seen pressed and then released, with backDown latching the press.
                    // These checks run only on frames that pass the waitDraw gate.
                    if (game.padState[0].Buttons.B == ButtonState.Pressed)
                    {
                        backDown = true;
                    }

                    if (backDown)
                    {
                        if (game.padState[0].Buttons.B == ButtonState.Released)
                        {
                            game.setGameMode(EgameMode.MainMenu);
                        }
                    }

                }
            }
        }


        // Draw Stuff
        public void draw()
        {
            waitDraw = false;

            Vector2 pos = Vector2.Zero;
            Vector2 scale = Vector2.Zero;
            Color col = game.colWhite;
            

            pos.X = loadXpos;
            pos.Y = loadHeight;
            scale.X = loadWidth;
            scale.Y = 20;
            col.A = 50;
            game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), col, 0, Vector2.Zero, scale, SpriteEffects.None);


            pos.X = loadXpos;
            // The 10-high fill is offset 5 down so it sits centred in the 20-high track.
            pos.Y = loadHeight+5;
            // Integer arithmetic: with 3 of 13 scanned, 780 × 3 / 13 = 180 pixels.
            scale.X = loadWidth * numScanned / numToScan;
            scale.Y = 10;
            col.A = 150;
            game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), col, 0, Vector2.Zero, scale, SpriteEffects.None);

        }
    }
}

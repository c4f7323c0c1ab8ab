/*
 * Runs the exit screen. In trial mode it shows an invitation, the first bye image and an unlock
 * button, and A must be released four times to quit. Each of the first three presses stamps the
 * next bye image. In the full version the counter starts at 3, so one A release exits. B returns
 * to the main menu, and X (trial only) opens the marketplace or falls back to the error screen. A
 * change of trial status also sends the player back to the main menu.
 */
using SpriteSheetRuntime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AudioGame
{
    public class CexitUI
    {
        private Game1 game;
        private float timer;
        private int n;

        public CexitUI(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void openExitScreen()
        {
            float cx = 640f;

            float cy= 360f;

            // n counts confirmed A presses; it reaching 4 exits the game.
            n = 0;
            timer = 0.0f;
            if (game.isTrialMode)
            {
                game.spotEffectMgr.doStampInEffect("WANT THE FULL VERSION? - GO ON!", null, new Vector2(cx, game.safeY + 20), game.colTitle, 0f, 1f, 0.2f, true, true);

            }
            else
            {
                game.spotEffectMgr.doStampInEffect("THANKS FOR BUYING!", null, new Vector2(cx, cy), game.colTitle, 0f, 1f, 0.2f, true, true);
            }
   
            game.buttonBarUI.setButton(Ebuttons.A, true, "BYE");
            game.buttonBarUI.setButton(Ebuttons.B, true, "I CHANGED MY MIND");
            if (game.isTrialMode)
            {
                game.spotEffectMgr.doStampInEffect("", game.bye[0], new Vector2(cx, cy+20), game.colWhite, 0.02f, 0.8f, 0.5f, true, false);
                game.buttonBarUI.setButton(Ebuttons.X, true, strings.UnlockFullGame);
            }
            else
            {
                 // Skipping straight to 3 means the first A release exits.
                 n = 3;
            }
        }

        public void process()
        {

            timer += game.frameTimeX;

            float cx = 640f;
            float cy = 360f;

  
            // Trial status differs from the flag the screen was built with, so its buttons no
            // longer fit; the player goes back to the main menu.
            if (Guide.IsTrialMode != game.isTrialMode)
            {
                game.setGameMode(EgameMode.MainMenu);
                return;
            }

            // B and X act on release, like A, but they are not held back by the timer below.
            if (game.oldPadState[0].Buttons.B == ButtonState.Pressed)
            {
                if (game.padState[0].Buttons.B == ButtonState.Released)
                {
                    game.setGameMode(EgameMode.MainMenu);
                }
            }
    
            if (game.isTrialMode)
            {
                if (game.oldPadState[0].Buttons.X == ButtonState.Pressed)
                {
                    if (game.padState[0].Buttons.X == ButtonState.Released)
                    {
                        
                        try
                        {
                            // Without a Live sign-in the error screen is shown with its two
                            // marketplace messages, and it returns to the main menu afterwards.
                            if (game.isSignedIntoLive())
                                Guide.ShowMarketplace(game.playerIndex[0]);
                            else
                            {
                                game.errorUI.setErrorMsg(strings.Error_MarketPlace1, strings.Error_MarketPlace2, EgameMode.MainMenu);
                                game.setGameMode(EgameMode.Error);
                            }
                        }
                        catch
                        {
                            // An exception from the marketplace call is swallowed and ends this
                            // frame's processing.
                            return;
                        }
                    }
                }
            }

            // A is ignored for 0.75 after opening and after each accepted press, so one hold
            // cannot skip through every image.
            if (timer < 0.75f)
                return;

            if (game.oldPadState[0].Buttons.A == ButtonState.Pressed)
            {
                 if (game.padState[0].Buttons.A == ButtonState.Released)
                {
                    // Resetting the timer re-arms the 0.75 delay before the next press.
                    timer = 0.0f;
                    n++;
                    if (n == 1)
                    {
                        game.spotEffectMgr.doStampInEffect("", game.bye[1], new Vector2(cx, cy - 10), game.colWhite, -0.04f, 0.8f, 0.01f, true, false);
                    }

                    if (n == 2)
                    {
                        game.spotEffectMgr.doStampInEffect("", game.bye[2], new Vector2(cx+40, cy-35), game.colWhite, 0.06f, 0.8f, 0.01f, true, false);
                    }

                    if (n == 3)
                    {
                        game.spotEffectMgr.doStampInEffect("", game.bye[3], new Vector2(cx + 20, cy - 20), game.colWhite, -0.08f, 0.8f, 0.01f, true, false);
                    }

                    if (n == 4)
                    {
                        game.Exit();
                    }
                    
                }
            }
        }

        public void draw()
        {
         
            game.pressStartUI.drawAllCoolShit();
        }
    }
}

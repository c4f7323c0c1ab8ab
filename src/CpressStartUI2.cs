/*
 * Handles the screen where a second player joins for coop. It prompts for a start press and
 * ignores player one's pad. It records the joining pad in game.playerIndex[1] and moves on to
 * music selection, or returns to the main menu on B. Behind the prompt it draws the title screen's
 * waveform bands.
 */
namespace AudioGame
{
    #region Using Statements
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
    #endregion

    public class CpressStartUI2
    {
        Game1 game;       
        /// <summary>
        /// Previous frame's pad states, used to detect releases. They are not reset when the screen
        /// opens.
        /// </summary>
        GamePadState[] oldPad = new GamePadState[4];

        // Constructor
        public CpressStartUI2(Game1 gamePtr)
        {           
            // Keep ptr to game
            game = gamePtr;                                              
        }

        public void openPressStartScreen2()
        {                                                
            game.spotEffectMgr.clearSpotEffects();
            game.spotEffectMgr.doStampInEffect(strings.PressStart, null, new Vector2(640, game.safeY + 20), game.colTitle, 0, 1.0f, 0.2f, true, true);

            // Falsify
            game.playerIndex[1] = PlayerIndex.One;
           
            // Press Start to Continue
            game.spotEffectMgr.doStampInEffect(strings.Player2Start, null, new Vector2(640, 360), game.colWhite, 0, 0.7f, 0.5f, true, false);

            // B is the only button shown; process also accepts Start or A to join.
            game.buttonBarUI.setButton(Ebuttons.B, true, strings.Back);
        }

        
        // Process pressstartscreen2s
        public void process()
        {
            bool getOut = false;            

            // Start or A released on any pad other than player one's joins that pad. If several
            // pads qualify in one frame, the highest-indexed one wins, since later iterations
            // overwrite playerIndex[1].
            for(PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
            {
                if (oldPad[(int)p].Buttons.Start == ButtonState.Pressed)
                {
                    GamePadState pad = GamePad.GetState(p);
                    if (pad.Buttons.Start == ButtonState.Released)
                    {
                        // Release
                       
                        // Go to next game mode
                        if( p != game.playerIndex[0])
                        {                        
                            getOut = true;
                            game.playerIndex[1] = p;
                        }
                    }                
                }

                // A can also be used to continue
                if (oldPad[(int)p].Buttons.A == ButtonState.Pressed)
                {
                    GamePadState pad = GamePad.GetState(p);
                    if (pad.Buttons.A == ButtonState.Released)
                    {
                        // Release

                        // Go to next game mode
                        if (p != game.playerIndex[0])
                        {
                            getOut = true;
                            game.playerIndex[1] = p;
                        }                    
                    }                
                }

                // Update old pad
                oldPad[(int)p] = GamePad.GetState(p);
            }
        

            if (getOut)
            {
                // Both music selection screens are told the player did not arrive from difficulty
                // selection before the mode switch.
                game.musicSelectUI.fromDifficulty = false;
                game.musicSelectPCUI.fromDifficulty = false;

                game.setGameMode(EgameMode.SelectMusic);            
            }

            // Return
            if (game.padState[0].Buttons.B == ButtonState.Released)
            {
                // Back uses the game's pad arrays at index 0 rather than this screen's oldPad.
                if (game.oldPadState[0].Buttons.B == ButtonState.Pressed)
                {
                    game.setGameMode(EgameMode.MainMenu);
                }
            }

        }

        // Draw pressStartScreen2
        public void draw()
        {
            // Reuses the title screen's safe-area bands.
            game.pressStartUI.drawAllCoolShit();
        }
    }
}

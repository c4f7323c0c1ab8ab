namespace AudioGame
{
    #region Using Statements
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Input;
    #endregion

    /// <summary>
    /// Title screen waiting for the controlling player, over the music-driven spectrum bars.
    /// </summary>
    public class CpressStartUI
    {
        Game1 game;
        GamePadState[] oldPad = new GamePadState[4];

        // True from the confirming press until the storage device has been handed over
        bool waitDevice;

        // Constructor
        public CpressStartUI(Game1 gamePtr)
        {
            // Keep ptr to game
            game = gamePtr;
        }

        public void openPressStartScreen()
        {
            // Returning here resets storage, sign-in and coop state.
            game.saveMgr.clearStorageDevice();
            game.playerSignedIn = false;
            game.coopMode = false;
            waitDevice = false;

            game.colourMgr.reset(false);
            game.backgroundMgr.reset();

            game.spotEffectMgr.doStampInEffect("", game.glass, new Vector2(640, 250), game.colWhite, 0.15f, 0.6f, 0.7f, true, false);
            game.spotEffectMgr.doStampInEffect("", game.beatHazard, new Vector2(640, 250), game.colWhite, -0.1f, 0.8f, 0.7f, true, false);
            game.spotEffectMgr.doStampInEffect("", game.logo, new Vector2(640, 370), game.colWhite, 0.05f, 1.0f, 0.5f, true, false);

            game.spotEffectMgr.doStampInEffect(strings.PressStart, null, new Vector2(640, 560), game.colTitle, 0, 1.0f, 1.0f, true, true);
        }

        // Process press start screen
        public void process()
        {
            if (waitDevice)
            {
                // The save is loaded once the selector has handed over the device.
                if (game.saveMgr.getStorageDevice())
                {
                    game.saveMgr.requestLoad();
                    goOn();
                }
                return;
            }

            // A Start or A release on any pad makes that pad player one.
            for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
            {
                GamePadState pad = GamePad.GetState(p);
                bool released = (oldPad[(int)p].Buttons.Start == ButtonState.Pressed && pad.Buttons.Start == ButtonState.Released)
                    || (oldPad[(int)p].Buttons.A == ButtonState.Pressed && pad.Buttons.A == ButtonState.Released);
                oldPad[(int)p] = pad;
                if (released)
                {
                    game.playerIndex[0] = p;
                    game.playerSignedIn = Gamer.SignedInGamers[p] != null;
                    game.audioMgr.playUiSelect();

                    waitDevice = game.saveMgr.requestStorageDevice();
                    if (!waitDevice)
                    {
                        goOn();
                    }
                    return;
                }
            }
        }

        // Media source choice when a PC shares its music, otherwise the library scan
        void goOn()
        {
            waitDevice = false;
            if (game.music.hasPCSource())
            {
                game.setGameMode(EgameMode.SelectMediaSource);
            }
            else
            {
                game.setGameMode(EgameMode.Loading);
            }
        }

        // Draw press start screen
        public void draw()
        {
            drawAllCoolShit();
        }

        // The spectrum bars, shared with the screens drawn over this backdrop
        public void drawAllCoolShit()
        {
            game.pressStartTheVizUI.drawAllCoolShit();
        }
    }
}

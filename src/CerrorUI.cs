/*
 * Runs a modal error screen. setErrorMsg must come before openErrorUI, which stamps a title, the
 * two stored message lines and an OK button. process then ignores input for the first 0.5 of frame
 * time. After that, releasing A resumes paused media and switches to the game mode stored by
 * setErrorMsg. Drawing is handed to pressStartUI.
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
    public class CerrorUI
    {
        private Game1 game;
        private float timer;
        private string errorMsg1;
        private string errorMsg2;
        private EgameMode nextGameMode;

        public CerrorUI(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void setErrorMsg(string eMsg1, string eMsg2, EgameMode gameMode)
        {
            errorMsg1 = eMsg1;
            errorMsg2 = eMsg2;
            nextGameMode = gameMode;
        }

        public void openErrorUI()
        {
            float x = 640;
            float y = 360;
            Color col = Color.Yellow;

            y -= 100;
            // The three lines stack 50 pixels apart, starting 100 above screen centre.
            game.spotEffectMgr.doStampInEffect(strings.Attention, null, new Vector2(x, y), game.colTitle, 0f, 1f, 0.2f, true, true);

            y += 50;
            game.spotEffectMgr.doStampInEffect(errorMsg1, null, new Vector2(x, y), game.colBody, 0f, 0.7f, 0.3f, true, false);

            y += 50;
            game.spotEffectMgr.doStampInEffect(errorMsg2, null, new Vector2(x, y), game.colBody, 0f, 0.7f, 0.4f, true, false);

            game.buttonBarUI.setButton(Ebuttons.A, true, strings.OK);

            // Restarts the input delay that process checks.
            timer = 0.0f;


        }

        public void process()
        {

            timer += game.frameTimeX;

            if (timer < 0.5f)
                return;

            // Acts on the release edge: A is up now but was down last frame, so one press fires
            // once.
            if (game.padState[0].Buttons.A == ButtonState.Released)
            {
                if (game.oldPadState[0].Buttons.A == ButtonState.Pressed)
                {
                    // Music paused by another screen is resumed before leaving this one.
                    if (MediaPlayer.State == MediaState.Paused)
                        MediaPlayer.Resume();


                    game.setGameMode(nextGameMode);


                }
            }
            
        }

        public void draw()
        {
            
            game.pressStartUI.drawAllCoolShit();
 
        }
    }
}

/*
 * Builds and runs the credits screen. openCreditsScreen queues one stamp-in effect per credit line
 * down the column at x 640, labels the B button and resets the timer. process then advances that
 * timer each frame, ignores input until it reaches 0.5, and afterwards returns to the main menu
 * when B is let go. draw hands all rendering to the press-start UI.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AudioGame
{
    public class CcreditsUI
    {

        private Game1 game;
        /// <summary>
        /// Frame time added up since the screen was opened; process reads it only to hold off
        /// input.
        /// </summary>
        private float timer;

        public CcreditsUI(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void openCreditsScreen()
        {
            Color c = game.colWhite;

            // Lines are laid out from the top of the safe area. Headings sit 60 below the previous
            // line and names 40 below it, while bracketed notes sit only 25 below so they stay
            // close to the name above.
            float yy = game.safeY;

            // Grows by 0.2 before every stamp after the title, so the value passed in that
            // argument runs 1.2, 1.4 and on up to 3.4 on the last line.
            float scale = 1.0f;

            yy += 10;
            game.spotEffectMgr.doStampInEffect("BEAT HAZARD", null, new Vector2(640.0f, yy), game.colTitle, 0.0f, 1.2f, 0.8f, true, true);
            yy += 60;
            scale += 0.2f;
            game.spotEffectMgr.doStampInEffect("Design/Programming/Art", null, new Vector2(640.0f, yy), game.colBody, 0.0f, 0.5f, scale);
            yy += 40;
            scale += 0.2f;
            game.spotEffectMgr.doStampInEffect("PixelStorm", null, new Vector2(640.0f, yy), game.colBody, 0.0f, 0.8f, scale);

            yy += 60;
            scale += 0.2f;
            game.spotEffectMgr.doStampInEffect("Thanks To", null, new Vector2(640.0f, yy), game.colBody, 0.0f, 0.5f, scale);

            yy += 40;
            scale += 0.2f;
            game.spotEffectMgr.doStampInEffect("Alex", null, new Vector2(640.0f, yy), game.colBody, 0.0f, 0.8f, scale);

            yy += 40;
            scale += 0.2f;
            game.spotEffectMgr.doStampInEffect("Sam", null, new Vector2(640.0f, yy), game.colBody, 0.0f, 0.8f, scale);

            yy += 40;
            scale += 0.2f;
            game.spotEffectMgr.doStampInEffect("The XNA Community", null, new Vector2(640.0f, yy), game.colBody, 0.0f, 0.8f, scale);

            yy += 60;
            scale += 0.2f;
            game.spotEffectMgr.doStampInEffect("Special Thanks To", null, new Vector2(640.0f, yy), game.colBody, 0.0f, 0.5f, scale);

            yy += 40;
            scale += 0.2f;
            game.spotEffectMgr.doStampInEffect("Chris", null, new Vector2(640.0f, yy), game.colBody, 0.0f, 0.8f, scale);

            yy += 25;
            scale += 0.2f;
            game.spotEffectMgr.doStampInEffect("(For all the hours of testing and feedback!)", null,
                new Vector2(640.0f, yy), game.colBody, 0.0f, 0.4f, scale);

            yy += 40;
            scale += 0.2f;
            game.spotEffectMgr.doStampInEffect("Jordan", null, new Vector2(640.0f, yy), game.colBody, 0.0f, 0.8f, scale);

            yy += 25;
            scale += 0.2f;
            game.spotEffectMgr.doStampInEffect("(For being great!)", null,
                new Vector2(640.0f, yy), game.colBody, 0.0f, 0.4f, scale);

            yy += 40;
            scale += 0.2f;
            game.spotEffectMgr.doStampInEffect("Don't be shy, drop me an email... www.studio.example", null,
                new Vector2(640.0f, yy), game.colBody, 0.0f, 0.8f, scale);

            game.buttonBarUI.setButton(Ebuttons.B, true, "BACK");
            // Resetting here makes the 0.5 input delay in process start over on every visit to the
            // screen.
            timer = 0.0f;
        }
        
        public void process()
        {
            timer += game.frameTimeX;
            if (timer < 0.5f)
            {
                return;
            }

            // Acts on the release edge: B was down in the previous pad state and is up in the
            // current one, so holding B does nothing until it is let go.
            GamePadButtons gpbtot = game.oldPadState[0].Buttons;
            if (gpbtot.B == ButtonState.Pressed)
            {
                GamePadButtons gpbt = game.padState[0].Buttons;
                if (gpbt.B == ButtonState.Released)
                {
                    game.setGameMode(EgameMode.MainMenu);
                }
            }
        }

        public void draw()
        {
            game.pressStartUI.drawAllCoolShit();
        }
    }
}

/*
 * Shows the controls and pickups help screen. openTutorialScreen stamps a title, a controller
 * image and five two-line help rows, then sets up the B/Back button. draw repaints the background
 * effects and draws one pickup icon beside each row, using Y steps that match the stamps. process
 * ignores input for half a second, then returns to the main menu when B is released.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SpriteSheetRuntime;

namespace AudioGame
{
	public class CtutorialUI
	{
		Game1 game;
		private float timer;

		public CtutorialUI(Game1 gamePtr)
		{
			game = gamePtr;
		}
		public void openTutorialScreen()
		{
			float x, y;
			float xMid = 640;
			// The text column starts at x 330, 310 left of centre. draw places the icons at x 300,
			// 30 px further left.
			float xOffset = xMid - 310;
			float sc = 0.8f;
			x = xMid;
			y = game.safeY + 20;
			game.spotEffectMgr.doStampInEffect(strings.Tutorial, null, new Vector2(x, y), game.colTitle, 0, 1, 0.1f, true,true);
			y += 150;
			game.spotEffectMgr.doStampInEffect("", game.controller, new Vector2(x, y), game.colWhite, 0, 0.6f, 0.4f, true, false);
			y += 120;
			// Net step from the controller image to the first help line is 100, giving 270 +
			// safeY. draw() centres each icon on its two-line row, 20 lower.
			y -= 20;
			game.spotEffectMgr.doStampInEffect(strings.VolumePowerUp1, null, new Vector2(xOffset, y), game.colBody, 0, 0.6f, sc, false, false);
			game.spotEffectMgr.doStampInEffect(strings.VolumePowerUp2, null, new Vector2(xOffset, y+25), game.colBody, 0, 0.5f, sc, false, false);
			y += 60;
			// sc rises by 0.25 per row, giving 0.8, 1.05, 1.3, 1.55 and 1.8 in the stamp's seventh
			// argument.
			sc += 0.25f;
			game.spotEffectMgr.doStampInEffect(strings.WeaponPowerUp1, null, new Vector2(xOffset, y), game.colBody, 0, 0.6f, sc, false, false);
			game.spotEffectMgr.doStampInEffect(strings.WeaponPowerUp2, null, new Vector2(xOffset, y + 25), game.colBody, 0, 0.5f, sc, false, false);
			y += 60;
			sc += 0.25f;
			game.spotEffectMgr.doStampInEffect(strings.SuperBomb1, null, new Vector2(xOffset, y), game.colBody, 0, 0.6f, sc, false, false);
			game.spotEffectMgr.doStampInEffect(strings.SuperBomb2, null, new Vector2(xOffset, y + 25), game.colBody, 0, 0.5f, sc, false, false);
			y += 60;
			sc += 0.25f;
			game.spotEffectMgr.doStampInEffect(strings.Multiplier1, null, new Vector2(xOffset, y), game.colBody, 0, 0.6f, sc, false, false);
			game.spotEffectMgr.doStampInEffect(strings.Multiplier2, null, new Vector2(xOffset, y + 25), game.colBody, 0, 0.5f, sc, false, false);
			y += 60;
			sc += 0.25f;
			game.spotEffectMgr.doStampInEffect(strings.Haz1, null, new Vector2(xOffset, y), game.colBody, 0, 0.6f, sc, false, false);
			game.spotEffectMgr.doStampInEffect(strings.Haz2, null, new Vector2(xOffset, y + 25), game.colBody, 0, 0.5f, sc, false, false);
			game.buttonBarUI.setButton(Ebuttons.B, true, strings.Back);
			timer = 0;
		}
		//////////////////////////////////////////////////////////////////////////////////
		public void process()
		{
			timer += game.frameTimeX;
			// The half-second wait keeps a B release carried over from the previous screen from
			// leaving at once.
			if (timer < 0.5f) return;
			GamePadButtons oldButtons = game.oldPadState[0].Buttons;

			// Back fires on release: B was down in the previous frame's state and is up now.
			if (oldButtons.B == ButtonState.Pressed)
			{
				if (game.padState[0].Buttons.B == ButtonState.Released)
				{
					game.setGameMode(EgameMode.MainMenu);
				}
			}
		}
		//////////////////////////////////////////////////////////////////////////////////
		public void draw()
		{
			game.pressStartUI.drawAllCoolShit();
			Vector2 pos = Vector2.Zero;
			float ypos;
			float xOffset = 640;
			ypos = game.safeY + 20;
			// These offsets repeat the Y steps of openTutorialScreen (20 + 150 + 120) without the 20
			// taken back there, so each icon is centred between its row's two lines. Change both
			// together or the icons drift off their text rows.
			ypos += 150;
			ypos += 120;
			pos.Y = ypos;
			pos.X = xOffset - 340;
			game.spriteDraw(game.sprSheetTex, pos, game.colWhite, 0, 0.5f, false, false, -0, Esprite.VolPickup);
			pos.Y += 60;
			game.spriteDraw(game.sprSheetTex, pos, game.colWhite, 0, 0.5f, false, false, -0, Esprite.PowPickup);
			pos.Y += 60;
			game.spriteDraw(game.sprSheetTex, pos, game.colWhite, 0, 0.5f, false, false, -0, Esprite.BombPickup);
			pos.Y += 60;
			game.spriteDraw(game.sprSheetTex, pos, game.colWhite, 0, 0.5f, false, false, -0, Esprite.Multiplier);
			pos.Y += 60;
			// The last row gets the small logo at scale 0.7 instead of a pickup at 0.5.
			game.spriteDraw(game.sprSheetTex, pos, game.colWhite, 0, 0.7f, false, false, -0, Esprite.LogoSmall);



		}

	}
}

/*
 * Builds and runs the achievements screen. openAchievementsScreen stamps the title and achievement
 * score as spot effects, refills the menu with twelve entries (green if achieved, red if not),
 * resets the input timer and sets up the B/Back button. process ignores input for half a second,
 * then handles Back and otherwise passes control to the menu. draw renders only the menu, because
 * the stamped text belongs to the spot effect manager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SpriteSheetRuntime;


namespace AudioGame
{
	public class CachievementsUI
	{
		Game1 game;
		float timer;
		CUIMenu menu;
		///////////////////////////////////////////////////////////////////
		public CachievementsUI(Game1 gamePtr)
		{
			game = gamePtr;
			menu = new CUIMenu(game);
			// With safeX and safeY both 0, this box starts at (0, 200), is 1280 wide and 720 - 300
			// = 420 tall; larger safe margins shrink it on every side.
			menu.setPosSize(game.safeX, game.safeY+200, 1280-game.safeX*2, 720-(game.safeY+150)*2);
		}
		/////////////////////////////////////////////////////////////////////////////////////
		public void openAchievementsScreen()
		{
			Color col = game.colWhite;
			Color red = game.colWhite; ;
			
			float y = game.safeY+20;
			float x = 640;
			string output;
			float sizeY = 50;
			float scale = 0.2f;
			menu.clearMenuItems();

			col = game.colGreen;
			col.A = 200;
			red = game.colRed;
			red.A = 200;

			game.spotEffectMgr.doStampInEffect(strings.Achievements, null, new Vector2(x, y), game.colTitle, 0, 1, scale, true,true);
			y += sizeY;

			output = strings.Score + " " + game.achievementMgr.ac_score;
			scale += 0.1f;
			game.spotEffectMgr.doStampInEffect(output, null, new Vector2(x, y), game.colBody, 0, 0.7f, scale, true, false);


			// This reads info[0] to info[11], so info must hold at least twelve records.
			for(int i = 0; i < 12; i++)
			{
				if (game.achievementMgr.info[i].achieved)
					col = game.colGreen;
				else
					col = game.colRed;

				menu.addItem(i, game.achievementMgr.info[i].title + " - " + game.achievementMgr.info[i].score,
					game.achievementMgr.info[i].subTitle, true, col);
			}


			timer = 0;
			game.buttonBarUI.setButton(Ebuttons.B, true, strings.Back);

		}
		////////////////////////////////////////////////////////////////////////
		public void process()
		{
			timer += game.frameTimeX;

			if (timer < 0.5f) return;
			GamePadButtons oldButtons = game.oldPadState[0].Buttons;
			
			// A press counts only on release: B was down in the previous frame's state and is up
			// in the current one.
			if (oldButtons.B == ButtonState.Pressed)
			{
				if (game.padState[0].Buttons.B == ButtonState.Released)
				{
					game.setGameMode(EgameMode.MainMenu);
				}
			}

			menu.process();
		}
		////////////////////////////////////////////////////////////////////////
		public void draw()
		{
			menu.draw();
		}
	}
}

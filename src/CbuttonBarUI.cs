/*
 * Holds four controller-button prompts, each a sprite, a label and an active flag, and draws the
 * active ones as a right-aligned row in the bottom-right corner of the safe area. setButton picks
 * the slot by the Ebuttons value cast to int, so value 0 gets the A texture from loadContent,
 * through to Y at 3. draw walks the slots from Y back to A, stepping left past each label and
 * icon, so A ends up leftmost.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AudioGame {
	public class CbuttonBarUI {
	private Game1 game;
	private Cbutton[] button = new Cbutton[4];

	public CbuttonBarUI(Game1 gamePtr) {
		game = gamePtr;

		for (int i = 0; i < 4; i++) {
			button[i] = new Cbutton();
		}
		clear();
	}

	public void loadContent(ContentManager content) {
		button[0].spr = content.Load<Texture2D>("xboxControllerButtonA");
		button[1].spr = content.Load<Texture2D>("xboxControllerButtonB");
		button[2].spr = content.Load<Texture2D>("xboxControllerButtonX");
		button[3].spr = content.Load<Texture2D>("xboxControllerButtonY");
	}

	public void clear() {
		for (int i = 0; i < 4; i++) {
			button[i].active = false;
		}
	}

	public void process() {
	}

	public void setButton (Ebuttons but, bool active, string txt) {
		button[(int)but].active = active;
		button[(int)but].txt = txt;
	}

	public void draw() {
		Color col;
		Vector2 pos;

		pos = new Vector2();

		// Starts at the bottom-right corner of a 1280x720 screen, pulled in by the safe-area
		// margins.
		pos.Y = 720 - game.safeY;
		pos.X = 1280 - game.safeX;
		
		pos.Y -= 25;

		col = game.colWhite;
		// In MivaVex mode the labels are tinted light blue instead of white.
		if (game.gameMode == EgameMode.MivaVex) {
			col.R = 148;
			col.G = 205;
			col.B = 222;
		}
					 
		Vector2 v;

		for (int i = 3; i >= 0; i--) {
			if (button[i].active == true) {
				v = game.font.MeasureString(button[i].txt);
				// Text is drawn at scale 0.45, which drawString multiplies by fontScale (0.45), so
				// this steps back the whole drawn width.
				pos.X -= v.X * 0.45f * 0.45f ;
				game.drawString(button[i].txt, pos, 0, col, 0.45f, false, false, true);
				pos.X -= 30;

				// The icon is raised 4 px, then lowered back so the next label keeps the same
				// baseline.
				pos.Y -= 4;
				game.sysSpriteDraw(button[i].spr, pos, null, Color.White, 0, Vector2.Zero, 0.35f, SpriteEffects.None);
				pos.Y += 4;
	
				pos.X -= 15;
				
			}

		}

	}
}
}

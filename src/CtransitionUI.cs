/*
 * Runs the full-screen curtain wipe between game modes. startTransition stores the target mode and
 * restarts the timer. Each process call advances the timer a fixed step; once it reaches 0.5,
 * process switches mode through midTransitionSetGameMode with sound, shake and a line of debris,
 * and at 1 it clears the active flag. draw closes two black panels from the top and bottom, holds
 * them shut, then opens them again, and edges each panel with spikes sized by the music's
 * frequency power. isTransitionActive reports whether a wipe is still running.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using SpriteSheetRuntime;

//This manages the intro/exit slide

namespace AudioGame
{
	public class CtransitionUI
	{
		Game1 game;
		bool transitionActive;
		float transitionTimer;
		EgameMode nextGameMode;
		bool nextModeSet;
		///////////////////////////////////////////////////////////////////////////
		public CtransitionUI(Game1 gamePtr)
		{
			game = gamePtr;
			transitionActive = false;
		}

		///////////////////////////////////////////////////////////////////////////////
		public void process()
		{
			Vector2 pos = Vector2.Zero;
			Vector2 vel = Vector2.Zero;
			// Each call adds 0.0192, whatever the frame time. The timer passes 0.5 on about the
			// 27th call and reaches 1 on about the 53rd.
			if (!game.isRunningSlowly)
				transitionTimer += 0.0192f;
			else
				transitionTimer += 0.0192f;


			//have we hit the middle of the transition
			if ((transitionTimer >= 0.5f) && (!nextModeSet))
			{
				game.midTransitionSetGameMode(nextGameMode);
				nextModeSet = true;
				game.audioMgr.playBackWoosh();
				game.audioMgr.playExplosion();
				game.doScreenShake(0.6f);
				// Debris starts every 30 px along y 360, from x 0 to 1260 (43 pieces), with each
				// velocity component between -1 and 1.
				for (int i = 0; i < 1280; i += 30)
				{
					pos.X = i;
					pos.Y = 360;
					vel.X = 2 * ((float)game.rand.NextDouble() - 0.5f);
					vel.Y = 2 * ((float)game.rand.NextDouble() - 0.5f);
					game.effectMgr.debris(pos, vel, 20, false);
				}

			}

			if (transitionTimer >= 1)
			{
				transitionActive = false;
			}
		}
		//////////////////////////////////////////////////////////////////////////
		public void draw()
		{
			float yPos;
			Vector2 size = new Vector2();
			Vector2 pos = new Vector2();
			size.X = 1280;
			pos.X = 0;
			//first figure out top and bottom Y
			//do top of curtain now
			if (transitionTimer < 0.4f)
			{
				// The curtain edge closes at 900 px per timer unit and meets the centre (360) at
				// 0.4. It holds until 0.6, then opens back to 0 at 1.0, since 720 × (0.5 - 0.4 ×
				// 1.25) = 0.
				yPos = transitionTimer * 720 * 1.25f;
			}
			else if (transitionTimer > 0.6f)
			{
				yPos = (720 * (0.5f - (transitionTimer - 0.6f) * 1.25f));
			}
			else
			{
				yPos = 360;
			}

			//draw top
			pos.Y = 0;
			size.Y = yPos;
			Color c = Color.Black;

			game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), c, 0, Vector2.Zero,
				size, SpriteEffects.None);

			//draw the highlights
			pos.Y = yPos - 5;
			size.Y = 5;
			c = Color.White;
			drawHighlight(pos, size, true);
			game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel),
				c, 0, Vector2.Zero, size, SpriteEffects.None);


			//draw bottom
			pos.Y = 720 - yPos;
			size.Y = yPos;
			c = Color.Black;
			game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), c, 0, Vector2.Zero,
				size, SpriteEffects.None);

			//draw the highlights
			pos.Y = 720 - yPos;
			size.Y = 5;
			c = Color.White;
			drawHighlight(pos, size, false);
			game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel),
				c, 0, Vector2.Zero, size, SpriteEffects.None);

		}

		/////////////////////////////////////////////////////////////////////////
		void drawHighlight(Vector2 pos, Vector2 scale, bool top)
		{
			// The strip is split into 512 steps (2.5 px each for width 1280), and a spike is drawn
			// every 10 steps, which gives 52 spikes.
			float offset = scale.X / 512;
			int i;
			Vector2 or = Vector2.Zero;
			Vector2 scal;
			Color col = game.colWhite;
			int freq;
			pos.Y = pos.Y + scale.Y / 2;
			col.A = 50;
			scal = scale;
			for (i = 0; i < 512; i += 10)
			{
				// Frequency indices mirror around the centre. Step 0 reads index 255, step 250
				// reads 5, step 260 reads 4 and step 510 reads 254, so low indices sit mid-screen
				// and high ones at both edges.
				if (i > 255)
				{
					freq = 256 - (i - 255);
				}
				else
				{
					freq = i;
				}
				freq = 255 - freq;
				or.X = i * offset;
				or.Y = pos.Y;
				scal.X = offset - 1;
				// Spike length is the fourth power of 1.5 × power. A power of 1 gives 5.0625,
				// while 0.5 gives about 0.32, so weak bands stay flat and peaks stand out.
				scal.Y = game.music.getFreqPower(freq) * 1.5f;
				scal.Y = scal.Y * scal.Y;
				scal.Y = scal.Y * scal.Y;

				//turn on bottom up
				if (top == false)
				{
					col = game.music.getSamplePowerColor(freq, (i % 4));
					col.A = 220;
					game.spriteDraw(game.sprSheetTex, or, col, 0, scal.Y, false, true, 35,
						Esprite.photon3);
				}
				//turn on top down
				if (top == true)
				{

					// On the top strip the spike is raised by its own length and drawn rotated a
					// half-turn.
					or.Y = or.Y - scal.Y;
					col = game.music.getSamplePowerColor(freq, (i % 4));
					col.A = 220;
					game.spriteDraw(game.sprSheetTex, or, col, MathHelper.Pi, scal.Y, false, true, 35,
						Esprite.photon3);
				}
			}



		}
		///////////////////////////////////////////////////////////////////////////
		public bool isTransitionActive()
		{
			return transitionActive;
		}

		///////////////////////////////////////////////////////////////////////////
		public void startTransition(EgameMode mode)
		{
			game.audioMgr.playInWoosh();
			// If a wipe is already running and has not reached its midpoint, its pending mode is
			// applied now so it is not lost when the new target replaces it.
			if (transitionActive && !nextModeSet)
			{
				game.midTransitionSetGameMode(nextGameMode);
			}

			transitionActive = true;
			transitionTimer = 0;
			nextGameMode = mode;
			nextModeSet = false;
			if (game.playerSignedIn)
				game.vibeMgr.doMenuRumble();

			game.doMotionBlur(new Vector2(640, 360), 0.5f);
		}
	}
}

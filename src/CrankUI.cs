/*
 * Runs the post-song rank screen, where a progress bar fills from the player's total before this
 * song to the new lifetime total, one rank band at a time. openRankScreen works out that score
 * range and the first band. Each process call advances the fill, and when a band fills short of
 * the total it moves to the next rank and stamps a rank-up banner with shake and blur. After A is
 * released, drawWarning makes the next process call save the song result, refresh the media
 * library while a worker thread runs game.doWaiting, reset the gameplay managers and switch mode.
 * draw sizes the bar and its labels from the same fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AudioGame
{
	public class CrankUI
	{
		const int loadWidth = 780;
		const int loadXpos = 250;
		const int loadHeight = 360;
		//variables
		private Game1 game;
		private float timer;
		/// <summary>
		/// This is the left end of the segment being animated: the pre-song total at first, then
		/// the start score of each new band after a rank-up.
		/// </summary>
		private long startScore;
		private long endScore;
		private int currRank;
		private int endRank;
		/// <summary>
		/// Bounds of the currRank band as reported by rankMgr. The end is clamped to endScore so
		/// the last band's fill stops at the new total.
		/// </summary>
		private long currStartScore;
		private long currEndScore;
		/// <summary>
		/// Fill fraction within the current segment, from 0 to 1. It grows by half of frameTimeX
		/// per call, so it reaches 1 once frameTimeX has summed to 2.
		/// </summary>
		float lerp;
		bool finished;
		public bool showAlbumCleared;
		/// <summary>
		/// Set when A is released. The next process call then runs the save-and-leave sequence
		/// instead of the animation.
		/// </summary>
		bool drawWarning;
		public CrankUI(Game1 gamePtr)
		{
			game = gamePtr;
		}
		////////////////////////////////////////////////////////////////////////////////////////
		public void openRankScreen()
		{
			float x, y;
			x = 640;
			y = game.safeY+20;
			game.spotEffectMgr.doStampInEffect(strings.Rank, null, new Vector2(x, y), game.colTitle, 0, 1,
				0.2f, true,true);

			endScore = game.statsMgr.getTotalPointsScored();
			// Example: a total of 12,000 after a 3,000-point song gives startScore 9,000, the
			// total before the song.
			startScore = endScore - game.gameMgr.score;

			currRank = game.rankMgr.getRank(startScore);
			endRank = game.rankMgr.getRank(endScore);

			game.rankMgr.getRankScores(currRank, ref currStartScore, ref currEndScore);


			// If the band ends at 10,000 but the new total is 9,500, the first segment stops at
			// 9,500. That makes the currEndScore == endScore test in process true.
			if (currEndScore > endScore)
			{
				currEndScore = endScore;
			}

			lerp = 0;

			finished = false;
			drawWarning = false;

			y += 170;
			game.spotEffectMgr.doStampInEffect("", game.rankMgr.getRankTexture(currRank), new Vector2(x, y - 50), 
				game.colWhite, 0, 1, 0.1f, true, false);
			game.spotEffectMgr.doStampInEffect(game.rankMgr.getRankString(currRank), null, new Vector2(x, y + 20), 
				game.colBody, 0, 0.5f,
				0.2f, true, false);


			timer = 0;
			game.buttonBarUI.setButton(Ebuttons.A, true, strings.OK);
		}
		
		//////////////////////////////////////////////////////////////////////////////////
		public void process()
		{
			timer += game.frameTimeX;

 
			if(drawWarning)
			{
				game.playerMgr.addSaveSong(game.music.getCurrSongTitle(), game.music.getCurrSongAlbum(), game.music.getCurrSongArtist(),
				game.gameMgr.score, game.gameMgr.getPercentComplete(), false);

				game.playerMgr.sortSongs();
				game.saveMgr.requestSave();
				//update the music player's info to reflect the change in score for this album
				game.music.updateAlbumInfoWithNewScore();

				//do a refresh of the music list
				game.keepWaiting = true;
				game.threadAlive = true;
				// threadAlive is set true before Start, so the spin-waits below treat the worker
				// as running until the flag is cleared after keepWaiting drops.
				System.Threading.Thread t = new System.Threading.Thread(game.doWaiting);
				t.Start();

				if (!game.music.checkMediaLibrary(false))				//refresh media library list
				{
					// When the library check fails, the thread is stopped and the screen stays as
					// it is, without resets or a mode change, until A is pressed again.
					game.keepWaiting = false;
					while (game.threadAlive == true) ;
					drawWarning = false;
					return;
				}
				else
				{
					//if the player is on PC, it might've added new stuff
					//so we need to rebuild that list so there aren't index issues
					//down the road
					if(game.music.PCMode == true)
					{
						game.musicSelectPCUI.buildAlbumItem(game.music.currLocalAlbum);
					}


					game.keepWaiting = false;
					while (game.threadAlive == true) ;

					//this could add new songs/albums, so resave the file
					if(game.music.PCMode == true)
					{
						game.saveMgr.requestSavePCList();
					}

					// Gameplay managers are reset only on the success path, after the worker has
					// stopped and before the mode change.
					game.gameMgr.reset();
					game.shipMgr.reset();
					game.missileMgr.reset();

					if (showAlbumCleared == true)
					{
						game.setGameMode(EgameMode.AlbumCleared);
					}
					else
					{
						game.musicSelectUI.fromDifficulty = false;
						game.musicSelectPCUI.fromDifficulty = false;
						game.setGameMode(EgameMode.SelectMusic);
					}
				}

				return;
			}


			if (!finished)
			{
				lerp += game.frameTimeX * 0.5f;
				// Example: the bands are 0–10,000 and 10,000–25,000, and the player goes from
				// 9,000 to 12,000. The first segment fills 9,000→10,000. Then currRank++ gives
				// 10,000→25,000, clamped to 12,000, so the second fill runs 10,000→12,000 and sets
				// finished.
				if (lerp >= 1)
				{
					if (currEndScore == endScore)
					{
						finished = true;
					}
					else
					{
						lerp = 0;
						currRank++;
						game.rankMgr.getRankScores(currRank, ref currStartScore, ref currEndScore);

						if (currEndScore > endScore)
						{
							currEndScore = endScore;
						}

						startScore = currStartScore;
						// The earlier rank stamps are cleared so the new rank title, texture and
						// banner do not overlap them.
						game.spotEffectMgr.clearSpotEffects();
						float x, y;
						x = 640;
						y = game.safeY + 20;
						game.spotEffectMgr.doStampInEffect(strings.Rank, null, new Vector2(x, y), game.colTitle, 0, 1,
							0.2f, true, true);

						y += 170;
						game.spotEffectMgr.doStampInEffect("", game.rankMgr.getRankTexture(currRank), new Vector2(x, y - 50), 
							game.colWhite, 0, 1, 0.1f, true, false);

						game.spotEffectMgr.doStampInEffect(game.rankMgr.getRankString(currRank), null, new Vector2(x, y + 20), 
							game.colBody, 0, 0.5f,
							0.2f, true, false);

						game.spotEffectMgr.doStampInEffect(strings.RankUp, null, new Vector2(x, y - 120), game.colBody, 0, 0.5f,
							0.2f, true, false);

						y += 270;
						// The award lines are stamped only for ranks below 27. Other ranks get the
						// rank-up banner alone.
						if (currRank < 27)
						{
							game.spotEffectMgr.doStampInEffect(strings.RankAward, null, new Vector2(x, y - 30), game.colTitle, 0, 0.5f, 0.2f, true, false);
							game.spotEffectMgr.doStampInEffect(game.rankMgr.getRankRewardString(currRank), null, new Vector2(x, y), game.colBody, 0, 0.8f, 0.2f, true, false);
						}
						game.doScreenShake(1.2f);
						game.doMotionBlur(new Vector2(640, 360), 1.5f);
					}

				}
			}

			// The bar keeps animating during the first half second; only the A input is held off.
			if (timer < 0.5f) return;
			GamePadButtons oldButtons = game.oldPadState[0].Buttons;


			if (oldButtons.A == ButtonState.Pressed)
			{
				if (game.padState[0].Buttons.A == ButtonState.Released )
				{
					// Overlays are cleared one call before the save-and-leave sequence runs.
					game.spotEffectMgr.clearSpotEffects();
					game.buttonBarUI.clear();
					drawWarning = true;
				}
			}

		}
		//////////////////////////////////////////////////////////////////////////////
		public void draw()
		{
			Vector2 pos = Vector2.Zero;
			Vector2 scale = Vector2.Zero;
			Color col = game.colWhite;

			long currIndex;

			string output;
			long minScore = 0, maxScore = 0;

			//draw the bar
			pos.X = loadXpos;
			// The background strip runs from x 250 to 1030, 780 wide and centred on 640.
			pos.Y = loadHeight;
			scale.X = loadWidth;
			scale.Y = 20;
			col.A = 50;
			game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), col, 0, Vector2.Zero,
				scale, SpriteEffects.None);


			pos.X = loadXpos;
			pos.Y += 5;

			game.rankMgr.getRankScores(currRank, ref minScore, ref maxScore);

			// The interpolated score is mapped into the full band from rankMgr. Example: band
			// 10,000–25,000 at value 12,000 gives 2,000 / 15,000 × 780 = 104 px.
			float width = startScore + ((currEndScore - startScore) * lerp);
			width = width - minScore;
			width = width / (maxScore - minScore);
			width = width * loadWidth;


			scale.X = width;
			scale.Y = 10;
			col.A = 150;
			game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), col, 0, Vector2.Zero,
				scale, SpriteEffects.None);


			output = "" + minScore;
			game.convertNumToScore(ref output);

			pos.Y = pos.Y + 20;
			pos.X = loadXpos;

			game.drawString(output, pos, 0, game.colBody, 0.5f, true, false, true, false);

			output = "" + maxScore;
			game.convertNumToScore(ref output);
			// The maximum label sits at x 1030, the bar's right end. The current value is placed
			// at x 640, the centre.
			pos.X = loadXpos + 780;
			game.drawString(output, pos, 0, game.colBody, 0.5f, true, false, true, false);

			// The centre label shows the same interpolated score used for the bar width, truncated
			// to a whole number.
			currIndex = (long)((currEndScore-startScore) * lerp);
			currIndex += startScore;
			output = "" + currIndex;
			game.convertNumToScore(ref output);

			pos.X = loadXpos + 390;
			game.drawString(output, pos, 0, game.colBody, 0.8f, true, false, true, false);

			game.pressStartUI.drawAllCoolShit();
		}
	}
}

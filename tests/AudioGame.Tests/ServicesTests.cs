/*
 * Drives the running game through GameHarness to check what the gamer services do. It covers a
 * purchase attempt in trial mode, signing out the second pad and then the first, and a finished
 * track saved to a folder and read back by a fresh run. The tests advance by waiting for gameMode
 * changes instead of counting frames where they can.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AudioGame.Tests
{
	public class ServicesTests
	{
		[Fact]
		public void UnlockingInTrialShowsTheMarketplaceErrorAndStaysInTrial()
		{
			GameHarness.Run(h =>
			{
				h.StartToMainMenu();
				Assert.True(h.game.isTrialMode);
				// In trial mode, X ends on the Error screen, and dismissing it returns to the main
				// menu.
				h.Tap(Buttons.X);
				h.WaitForMode(EgameMode.Error);
				h.Tap(Buttons.A);
				h.WaitForMode(EgameMode.MainMenu);
				Assert.True(h.game.isTrialMode);
			});
		}

		[Fact]
		public void SigningPlayerOneOutShowsTheSignInErrorAndReturnsToPressStart()
		{
			GameHarness.Run(h =>
			{
				h.StartToMainMenu();
				// Losing the second pad leaves the menu in place, so pressing A on pad index 1
				// signs it back in.
				SignedInGamer.SignOut(PlayerIndex.Two);
				h.Frames(20);
				Assert.Equal(EgameMode.MainMenu, h.game.gameMode);
				Assert.Null(Gamer.SignedInGamers[PlayerIndex.Two]);
				h.Tap(Buttons.A, 1);
				Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.Two]);

				// Only the first pad's sign-out raises the error and drops back to PressStart.
				SignedInGamer.SignOut(PlayerIndex.One);
				h.WaitForMode(EgameMode.Error);
				Assert.Null(Gamer.SignedInGamers[PlayerIndex.One]);
				h.Tap(Buttons.A);
				h.WaitForMode(EgameMode.PressStart);
				// Start or A signs a pad in again.
				h.Tap(Buttons.Start);
				h.WaitForMode(EgameMode.MainMenu, 20000);
				Assert.True(h.game.playerSignedIn);
			}, numPads: 2);
		}

		[Fact]
		public void AFinishedTrackIsSavedAndLoadedIntoANewGame()
		{
			string save = GameHarness.TempFolder();
			// The trial flag is static, so it is cleared for both runs and restored in finally for
			// the other tests.
			Guide.SimulateTrialMode = false;
			try
			{
				GameHarness.Run(h =>
				{
					h.StartToMainMenu();
					// What the rank screen does once a track is over.
					h.game.playerMgr.addSaveSong("Forward", Cmusic.defaultAlbumName, Cmusic.defaultArtistName, 123450, 1.0f, false);
					h.game.playerMgr.sortSongs();
					h.game.saveMgr.requestSave();
				}, save: save);
				// The second run can only load what the first wrote, so exactly one savegame.sav
				// must exist under the folder.
				Assert.Single(System.IO.Directory.GetFiles(save, "savegame.sav", System.IO.SearchOption.AllDirectories));

				GameHarness.Run(h =>
				{
					// Nothing is loaded before the menu is reached; the score appears only after
					// StartToMainMenu.
					Assert.Equal(0, h.game.playerMgr.getNumSongSaves());
					h.StartToMainMenu();
					int score = 0;
					string album = "", track = "";
					h.game.playerMgr.getHighestScore(ref score, ref album, ref track);
					Assert.Equal(123450, score);
				}, save: save);
			}
			finally
			{
				Guide.SimulateTrialMode = true;
			}
		}
	}
}

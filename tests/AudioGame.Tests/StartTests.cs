using System.IO;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AudioGame.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartReachesTheMainMenuThroughTheLibraryScanSignedInLocally()
		{
			bool scanned = false;
			GameHarness.Run(h =>
			{
				h.PressStart();
				h.WaitFor(() => h.game.gameMode == EgameMode.Loading, "library scan");
				scanned = true;
				h.WaitForMode(EgameMode.MainMenu, 20000);

				// An empty music folder leaves the bundled album alone.
				Assert.Equal(1, h.game.music.getNumLocalAlbums());
				Assert.True(h.game.playerSignedIn);
				Assert.True(h.game.saveMgr.getStorageDevice());
				// The menu reads its nine items from the strings resource.
				object menu = typeof(CmainMenuUI).GetField("mainMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(h.game.mainMenuUI);
				CUIMenu mainMenu = (CUIMenu)menu;
				Assert.Equal(9, mainMenu.getNumItems());
				Assert.Equal(strings.Play, mainMenu.getItem(1).getTxt());
				Assert.All(new[] { 0, 1, 2, 4, 5, 8 }, i => Assert.False(string.IsNullOrEmpty(mainMenu.getItem(i).getTxt())));
			});
			Assert.True(scanned);
		}

		[Fact]
		public void APcMusicFolderIsOfferedAfterPressStartAndItsAlbumIsScannedListedAndPlayed()
		{
			string pc = GameHarness.TempFolder();
			Music.MakeAlbum(Path.Combine(pc, "Shared"), "Shared Album", "PC Artist", 2);
			GameHarness.Run(h =>
			{
				h.PressStart();
				h.WaitForMode(EgameMode.SelectMediaSource);
				h.Tap(Buttons.DPadDown);
				h.Tap(Buttons.A);
				h.WaitForMode(EgameMode.MainMenu);
				h.Tap(Buttons.DPadDown);
				h.Tap(Buttons.A);
				h.WaitForMode(EgameMode.SelectMusicPC);

				// The first A fetches the album's details, the second opens its tracks.
				CUIMenu albums = h.game.musicSelectPCUI.albumMenu;
				Assert.Equal(1, albums.getNumItems());
				h.Tap(Buttons.A);
				h.WaitFor(() => albums.getItem(0).getTxt() == "Shared Album", "album details");
				h.Tap(Buttons.A);
				h.WaitFor(() => h.game.music.getLocalNumTracks() > 0, "track list");
				Assert.Equal(2, h.game.music.getLocalNumTracks());
				Assert.Equal("00:04", h.game.music.getLocalTrackDuration(1));

				h.Tap(Buttons.A);
				h.WaitForMode(EgameMode.Difficulty);
				h.Tap(Buttons.A);
				h.WaitForMode(EgameMode.Playing);
				Assert.Equal("Track 1", h.game.music.getCurrSongTitle());

				// Trial ends the track halfway; the rank screen then scans the album again.
				h.WaitForMode(EgameMode.Error, 100000);
				h.Tap(Buttons.A);
				h.WaitForMode(EgameMode.GameOver);
				h.GameOverToRank();
				h.Tap(Buttons.A);
				h.WaitForMode(EgameMode.SelectMusicPC);
				Assert.Equal("Shared Album", albums.getItem(0).getTxt());
			}, pcMusic: pc);
		}

		[Fact]
		public void TheDPadSequenceTogglesInvincibility()
		{
			Buttons[] sequence = { Buttons.DPadRight, Buttons.DPadDown, Buttons.DPadRight, Buttons.DPadLeft, Buttons.DPadLeft, Buttons.DPadDown };
			GameHarness.Run(h =>
			{
				h.WaitForMode(EgameMode.MivaVex);
				h.Tap(Buttons.DPadUp);
				foreach (Buttons b in sequence)
					h.Tap(b);
				Assert.True(h.game.cheatMgr.invincibiliyActive());

				foreach (Buttons b in sequence)
					h.Tap(b);
				Assert.False(h.game.cheatMgr.invincibiliyActive());
			});
		}
	}
}

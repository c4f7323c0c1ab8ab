/*
 * Follows the game from Start through the library scan to the main menu and checks the menu's
 * items. It checks CUIMenu selection and scrolling, and plays a PC music folder from source
 * selection through to the rank screen. It also checks how a corrupt PC album list is handled and
 * the pad sequence that toggles invincibility. Private fields are read by reflection where no
 * getter exposes the state under test. Tests that need a save folder or a PC folder build a
 * temporary one and pass it to GameHarness.Run.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AudioGame.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartReachesTheMainMenuThroughTheLibraryScanSignedInLocally()
		{
			// Set inside the callback and checked after Run returns, so the test fails if the
			// callback never got past the Loading wait.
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
				// Only these six indices are required to carry text.
				Assert.All(new[] { 0, 1, 2, 4, 5, 8 }, i => Assert.False(string.IsNullOrEmpty(mainMenu.getItem(i).getTxt())));

				// A menu refilled with fewer items, or filled after it ran empty, keeps a valid
				// selection; an item with no sub text, null or empty, is one row high.
				CUIMenu other = new CUIMenu(h.game);
				for (int i = 0; i < 3; i++)
					other.addItem(i, "Item", null, true, Color.White);
				other.setSelectIdx(2);
				// The forty process calls give the scroll time to settle on the selection before
				// scrollY is read, with a tolerance of one unit.
				for (int i = 0; i < 40; i++)
					other.process();
				Assert.Equal(100f, (float)typeof(CUIMenu).GetField("scrollY", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(other), 1f);
				other.clearMenuItems();
				other.addItem(0, "Only", "", true, Color.White);
				other.process();
				Assert.Equal("Only", other.getSelectedItem().getTxt());
				// An emptied menu is processed once before refilling, and the new item must still
				// become the selection.
				other.clearMenuItems();
				other.process();
				other.addItem(0, "Again", "", true, Color.White);
				Assert.Equal("Again", other.getSelectedItem().getTxt());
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
				// Moving down once and pressing A picks the second media source, which leads back
				// to the main menu with the PC folder in use.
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

				// From the track list, A goes to Difficulty and a second A starts the first track.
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
				// While the PC can't be reached the rank screen stays, and saves once for each A.
				h.game.music.PCLost = true;
				h.Tap(Buttons.A);
				h.Frames(20);
				Assert.Equal(EgameMode.Rank, h.game.gameMode);
				Assert.False((bool)typeof(CrankUI).GetField("drawWarning", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(h.game.rankUI));
				h.game.music.PCLost = false;
				h.Tap(Buttons.A);
				h.WaitForMode(EgameMode.SelectMusicPC);
				Assert.Equal("Shared Album", albums.getItem(0).getTxt());
			}, pcMusic: pc);
		}

		[Fact]
		public void ACorruptPcAlbumListLosesThePcSourceWithoutACrash()
		{
			string pc = GameHarness.TempFolder();
			Music.MakeAlbum(Path.Combine(pc, "Shared"), "Shared Album", "PC Artist", 1);
			string save = GameHarness.TempFolder();
			Guide.SimulateTrialMode = false;
			try
			{
				GameHarness.Run(h =>
				{
					h.PressStart();
					h.WaitForMode(EgameMode.SelectMediaSource);
					// The run has created the save folder by now, and a four-byte PCList.sav is
					// written into its first subfolder before the PC source is chosen.
					File.WriteAllBytes(Path.Combine(Directory.GetDirectories(save)[0], "PCList.sav"), new byte[] { 1, 0, 0, 0 });
					h.Tap(Buttons.DPadDown);
					h.Tap(Buttons.A);
					h.WaitForMode(EgameMode.MainMenu);
					// The game still reaches the menu, but with the PC source marked lost and PC
					// mode off.
					Assert.True(h.game.music.PCLost);
					Assert.False(h.game.music.PCMode);
				}, pcMusic: pc, save: save);
			}
			finally
			{
				Guide.SimulateTrialMode = true;
			}
		}

		[Fact]
		public void TheDPadSequenceTogglesInvincibility()
		{
			Buttons[] sequence = { Buttons.DPadRight, Buttons.DPadDown, Buttons.DPadRight, Buttons.DPadLeft, Buttons.DPadLeft, Buttons.DPadDown };
			GameHarness.Run(h =>
			{
				// The first entry needs DPadUp in front of the sequence, while the bare sequence
				// alone switches invincibility off again.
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

/*
 * Two end-to-end tests drive the real game through GameHarness with tagged albums that
 * Music.MakeAlbum writes into a fresh folder, passed as the music setting. The first checks how
 * the albums and tracks are listed, then samples the spectrum during play to compare the noisy
 * first half of the track with its quiet second half. The second plays a short track to its end
 * and follows the screens from game over through the rank screen back to the music select.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace AudioGame.Tests
{
	public class MusicTests
	{
		[Fact]
		public void LibraryAlbumsAreListedAndTheChosenTrackDrivesTheSpectrum()
		{
			string music = GameHarness.TempFolder();
			Music.MakeAlbum(Path.Combine(music, "a"), "Alpha Album", "First Artist", 2, 8);
			Music.MakeAlbum(Path.Combine(music, "b"), "Beta Album", "Second Artist", 1, 8);
			// A title that the bundled album's title starts with
			Music.MakeAlbum(Path.Combine(music, "c"), Cmusic.defaultAlbumName.Substring(0, 4), "Third Artist", 1, 1);
			GameHarness.Run(h =>
			{
				h.StartToMainMenu();
				// The bundled album and the three of the music folder, by title
				Assert.Equal(4, h.game.music.getNumLocalAlbums());
				List<string> titles = Enumerable.Range(0, 4).Select(i => h.game.music.getLocalAlbumTitle(i)).ToList();
				// Titles must come back in ordinal order, so a menu index follows from a title;
				// the "c" album's title is a prefix of the bundled one and so sorts before it.
				Assert.Equal(titles.OrderBy(t => t, System.StringComparer.Ordinal), titles);
				int alpha = titles.IndexOf("Alpha Album");
				Assert.Equal("First Artist", h.game.music.getLocalAlbumArtist(alpha));

				h.Tap(Buttons.DPadDown);
				h.Tap(Buttons.A);
				h.WaitForMode(EgameMode.SelectMusic);
				// Each DPadDown moves the cursor one album down from the first, to Alpha's index
				// found above.
				for (int i = 0; i < alpha; i++)
					h.Tap(Buttons.DPadDown);
				h.Tap(Buttons.A);
				h.WaitFor(() => h.game.music.getLocalNumTracks() > 0, "track list");
				Assert.Equal(2, h.game.music.getLocalNumTracks());
				Assert.Equal("Track 1", h.game.music.getLocalTrackTitle(0));
				Assert.Equal("00:08", h.game.music.getLocalTrackDuration(0));

				h.Tap(Buttons.A);
				h.WaitForMode(EgameMode.Difficulty);
				h.Tap(Buttons.A);
				h.WaitForMode(EgameMode.Playing);
				Assert.Equal("Track 1", h.game.music.getCurrSongTitle());

				// Loud noise for four seconds, then a quiet tone
				List<float> loud = new List<float>(), quiet = new List<float>();
				// Stops at 7.5 seconds, before the 8-second track ends, or once playback stops;
				// each pass runs one frame and sleeps 5 ms so the real-time player moves on
				// between samples.
				while (MediaPlayer.PlayPosition.TotalSeconds < 7.5 && MediaPlayer.State == MediaState.Playing)
				{
					double at = MediaPlayer.PlayPosition.TotalSeconds;
					float power = Enumerable.Range(0, 256).Average(i => h.game.music.getFreqPower(i));
					// The windows stay clear of the switch at 4 seconds, so each sample falls
					// wholly in the noise or wholly in the tone.
					if (at > 0.5 && at < 3)
						loud.Add(power);
					if (at > 6)
						quiet.Add(power);
					h.Frames(1);
					System.Threading.Thread.Sleep(5);
				}
				Assert.NotEmpty(loud);
				Assert.NotEmpty(quiet);
				// Noise is made at volume 0.8 and the tone at 0.01, so a factor of 3 leaves a wide
				// margin.
				Assert.True(loud.Average() > 3 * quiet.Average(), "loud " + loud.Average() + ", quiet " + quiet.Average());
			}, music: music);
		}

		[Fact]
		public void ATrackPlayedToItsEndEndsTheGameAndTheRankScreenGoesOnToTheMusicSelect()
		{
			string music = GameHarness.TempFolder();
			Music.MakeAlbum(Path.Combine(music, "a"), "Short Album", "Artist", 2, 3);
			// Set back to true in the finally block even when the run throws.
			Guide.SimulateTrialMode = false;
			try
			{
				GameHarness.Run(h =>
				{
					h.StartToMainMenu();
					// The range covers the bundled album and Short Album, the two albums listed.
					h.MainMenuToPlay(Enumerable.Range(0, 2).First(i => h.game.music.getLocalAlbumTitle(i) == "Short Album"));
					Assert.Equal("Track 1", h.game.music.getCurrSongTitle());

					h.WaitForMode(EgameMode.GameOver, 100000);
					Assert.NotEqual(EgameOverState.Lost, h.game.gameMgr.gameOverState);
					// A value of 1.0 shows the 3-second track was played right to its end.
					Assert.Equal(1.0f, h.game.gameMgr.getPercentComplete());
					h.GameOverToRank();
					h.Tap(Buttons.A);
					h.WaitForMode(EgameMode.SelectMusic);
				}, music: music);
			}
			finally
			{
				Guide.SimulateTrialMode = true;
			}
		}
	}
}

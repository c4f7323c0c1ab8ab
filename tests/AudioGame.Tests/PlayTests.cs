/*
 * Four end-to-end tests play through GameHarness and check awards, wave bonuses, track records and
 * device loss, mixing pad input with direct calls into the game's managers. Three of them tap the
 * invincibility sequence right after play starts so that a lost ship does not disturb what they
 * measure.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PadRunner;
using Xunit;

namespace AudioGame.Tests
{
	public class PlayTests
	{
		/// <summary>
		/// Tapped in play as a D-pad sequence.
		/// </summary>
		static readonly Buttons[] invincibility = { Buttons.DPadRight, Buttons.DPadDown, Buttons.DPadRight, Buttons.DPadLeft, Buttons.DPadLeft, Buttons.DPadDown };

		[Fact]
		public void AMinuteOfPlayWithoutFiringIsAwardedOnce()
		{
			GameHarness.Run(h =>
			{
				h.StartToMainMenu();
				h.MainMenuToPlay();
				// Invincible, so that no lost ship restarts the minute.
				foreach (Buttons b in invincibility)
					h.Tap(b);

				AcInfo award = h.game.achievementMgr.info[(int)AcType.dontFireForOneMin];
				Assert.False(award.achieved);
				h.WaitFor(() => h.game.achievementMgr.info[(int)AcType.dontFireForOneMin].achieved, "award", 4500);
				// The total is the points of every award so far.
				int total = 0;
				foreach (AcInfo a in h.game.achievementMgr.info)
					total += a.achieved ? a.score : 0;
				// The reported total must equal the sum of the scores of all achieved awards.
				Assert.Equal(total, h.game.achievementMgr.ac_score);
				Assert.True(total >= award.score);

				// Firing restarts the count; a second minute gives nothing more.
				h.pads[0].Stick(true, 1, 0);
				VirtualPad.Flush();
				h.Frames(10);
				h.pads[0].Stick(true, 0, 0);
				VirtualPad.Flush();
				h.Frames(4000);
				Assert.Equal(total, h.game.achievementMgr.ac_score);
			});
		}

		[Fact]
		public void AWholeWaveShotDownGivesTheBonusAndAnEscapedOneNone()
		{
			GameHarness.Run(h =>
			{
				h.StartToMainMenu();
				h.MainMenuToPlay();
				foreach (Buttons b in invincibility)
					h.Tap(b);

				int score = h.game.gameMgr.score;
				// Wave 1000 of two ships: the first kill leaves the score alone, the second
				// completes the wave and raises it.
				h.game.waveBusterMgr.addWaveTrack(1000, 2);
				h.game.waveBusterMgr.checkWaveKill(1000, new Vector2(300, 300));
				Assert.Equal(score, h.game.gameMgr.score);
				h.game.waveBusterMgr.checkWaveKill(1000, new Vector2(320, 300));
				Assert.True(h.game.gameMgr.score > score);

				score = h.game.gameMgr.score;
				h.game.waveBusterMgr.addWaveTrack(1001, 2);
				h.game.waveBusterMgr.checkWaveKill(1001, new Vector2(300, 300));
				// The other ship flies on until the wave can no longer be completed.
				h.Frames(2500);
				int before = h.game.gameMgr.score;
				h.game.waveBusterMgr.checkWaveKill(1001, new Vector2(320, 300));
				Assert.Equal(before, h.game.gameMgr.score);
			});
		}

		[Fact]
		public void PassingATracksStoredCompletionShowsANewTrackRecord()
		{
			string music = GameHarness.TempFolder();
			Music.MakeAlbum(Path.Combine(music, "a"), "Record Album", "Artist", 1, 8);
			GameHarness.Run(h =>
			{
				h.StartToMainMenu();
				// The track was played to 1% before.
				h.game.playerMgr.addSaveSong("Track 1", "Record Album", "Artist", 100, 0.01f, false);
				h.MainMenuToPlay(Enumerable.Range(0, 2).First(i => h.game.music.getLocalAlbumTitle(i) == "Record Album"));
				// Private CHUDMgr field, read by reflection; it turns true once play passes the
				// stored completion.
				System.Reflection.FieldInfo record = typeof(CHUDMgr).GetField("gotPercentComplete", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				h.WaitFor(() => (bool)record.GetValue(h.game.HUDMgr), "new track record", 3000);

				// Past an hour the time reads as hours, minutes and seconds.
				string time = "";
				// 3725 seconds is 1 hour, 2 minutes and 5 seconds.
				h.game.convertTimeToString(3725, ref time, 100, false);
				Assert.Equal("1:02:05", time);

				// Blobs taken off the screen no longer hold back the enemies' fire.
				h.game.missileMgr.fireMissile(EMissleType.AIBlob, new Vector2(640, 100), 0, 2);
				h.game.missileMgr.removeAIBlobs();
				Assert.Equal(0, h.game.missileMgr.getNumAiMissiles());
			}, music: music);
		}

		[Fact]
		public void RemovingTheSaveFolderDisablesSavingAndUnpluggingThePadPauses()
		{
			string save = GameHarness.TempFolder();
			GameHarness.Run(h =>
			{
				h.StartToMainMenu();
				h.MainMenuToPlay();
				Assert.True(h.game.saveMgr.getStorageDevice());

				Directory.Delete(save, true);
				// Two frames give the game time to notice the deleted folder.
				h.Frames(2);
				Assert.False(h.game.saveMgr.getStorageDevice());

				// With pad 0 already detached here, the harness skips its own detach step when the
				// script ends and only counts frames to exit.
				h.pads[0].Detach();
				VirtualPad.Flush();
				h.WaitForMode(EgameMode.Paused);
			}, save: save);
		}
	}
}

using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AudioGame
{
	/// <summary>
	/// wave buster manager: a bonus for shooting down every ship of a wave
	/// </summary>
	public class CwaveBusterMgr
	{
		/// <summary>
		/// Seconds from launch a wave has to be shot down. Ships never leave play without being
		/// killed (they wrap or home on their aim point), so a wave still flying after this has
		/// escaped; this also drops waves whose ships were never spawned.
		/// </summary>
		private const float waveTime = 30.0f;

		/// <summary>
		/// Bonus per ship of the wave, times the multiplier.
		/// </summary>
		private const int pointsPerShip = 25;

		/// <summary>
		/// one registered wave
		/// </summary>
		private class CwaveTrack
		{
			public int patId;
			public int maxShips;
			public int kills;
			public float timer;
		}

		private Game1 game;
		private List<CwaveTrack> track = new List<CwaveTrack>();

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="gamePtr">pointer to central class</param>
		public CwaveBusterMgr(Game1 gamePtr)
		{
			game = gamePtr;
		}

		/// <summary>
		/// start tracking a launched wave
		/// </summary>
		public void addWaveTrack(int patId, int maxShips)
		{
			CwaveTrack t = new CwaveTrack();
			t.patId = patId;
			t.maxShips = maxShips;
			t.kills = 0;
			t.timer = 0.0f;
			track.Add(t);
		}

		/// <summary>
		/// A ship of wave patId was killed at pos; the last one gives the bonus there. Kills with
		/// no tracked wave (boss missiles, waves already done or dropped) are ignored.
		/// </summary>
		public void checkWaveKill(int patId, Vector2 pos)
		{
			for (int t = 0; t < track.Count; t++)
			{
				if (track[t].patId == patId)
				{
					track[t].kills++;
					if (track[t].kills >= track[t].maxShips)
					{
						giveBonus(track[t].maxShips, pos);
						track.RemoveAt(t);
					}
					return;
				}
			}
		}

		/// <summary>
		/// process, every frame of play: drop waves that ran out of time
		/// </summary>
		public void process()
		{
			for (int t = 0; t < track.Count; t++)
			{
				track[t].timer += game.frameTimeX;
				if (track[t].timer > waveTime)
				{
					track.RemoveAt(t);
					t--;
				}
			}
		}

		/// <summary>
		/// start of a track
		/// </summary>
		public void reset()
		{
			track.Clear();
		}

		/// <summary>
		/// Adds the bonus to the score and stamps it at pos. Like kill scores, nothing is given
		/// while either player is dying.
		/// </summary>
		private void giveBonus(int numShips, Vector2 pos)
		{
			if (game.isEitherPlayersDying())
			{
				return;
			}

			int points = numShips * pointsPerShip * game.multiplierMgr.getMultiplier();

			game.gameMgr.score += points;
			game.statsMgr.incPointsScored(points);

			string str = points.ToString();
			game.convertNumToScore(ref str);
			game.spotEffectMgr.doStampOutEffect("WAVE BONUS " + str, null, pos, game.colWhite, 0, .35f, 0, false);
		}
	}
}

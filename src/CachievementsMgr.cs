namespace AudioGame
{
	/// <summary>
	/// achievements manager: counts towards and awards the achievements
	/// </summary>
	public class CachievementsMgr
	{
		private Game1 game;

		/// <summary>
		/// One entry per AcType, in AcType order; achieved is saved and loaded by CsaveMgr.
		/// </summary>
		public AcInfo[] info = new AcInfo[(int)AcType.numTypes];

		/// <summary>
		/// Sum of the scores of the achievements earned.
		/// </summary>
		public int ac_score;

		/// <summary>
		/// Per-track counters, restarted by reset(). noFireTimer counts seconds of play without
		/// firing, killStreak the kills since the ship was last lost, dareDevilCount the daredevil
		/// rewards this track.
		/// </summary>
		private float noFireTimer;
		private int killStreak;
		private int dareDevilCount;

		/// <summary>
		/// Bosses killed since the game started; not cleared by reset(), and not saved.
		/// </summary>
		private int bossKills;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="gamePtr">pointer to central class</param>
		public CachievementsMgr(Game1 gamePtr)
		{
			game = gamePtr;

			// strings AchN follow AcType order, N from 1
			setInfo(AcType.firstTrackPassed, strings.Ach1_Title, strings.Ach1_Decs, 10);
			setInfo(AcType.firstAlbumPassed, strings.Ach2_Title, strings.Ach2_Decs, 20);
			setInfo(AcType.perfectTrack, strings.Ach3_Title, strings.Ach3_Decs, 20);
			setInfo(AcType.tenHoursOfPlay, strings.Ach4_Title, strings.Ach4_Decs, 30);
			setInfo(AcType.scoreTenMillion, strings.Ach5_Title, strings.Ach5_Decs, 20);
			setInfo(AcType.dontFireForOneMin, strings.Ach6_Title, strings.Ach6_Decs, 10);
			setInfo(AcType.hundredMul, strings.Ach7_Title, strings.Ach7_Decs, 20);
			setInfo(AcType.killBosses, strings.Ach8_Title, strings.Ach8_Decs, 15);
			setInfo(AcType.killStreak, strings.Ach9_Title, strings.Ach9_Decs, 15);
			setInfo(AcType.dareDevil, strings.Ach10_Title, strings.Ach10_Decs, 15);
			setInfo(AcType.millionAlbum, strings.Ach11_Title, strings.Ach11_Decs, 15);
			setInfo(AcType.tenMinTrack, strings.Ach12_Title, strings.Ach12_Decs, 10);

			ac_score = 0;
		}

		/// <summary>
		/// process, every frame in all modes; only play time counts towards a minute without firing
		/// </summary>
		public void process()
		{
			if (game.gameMode == EgameMode.Playing)
			{
				noFireTimer += game.frameTimeX;
				if (noFireTimer > 60.0f)
				{
					award(AcType.dontFireForOneMin);
				}
			}
		}

		/// <summary>
		/// start of a track: restart the per-track counters
		/// </summary>
		public void reset()
		{
			noFireTimer = 0.0f;
			killStreak = 0;
			dareDevilCount = 0;
		}

		// called on every track cleared
		public void setFirstTrackCleared()
		{
			award(AcType.firstTrackPassed);
		}

		public void setFirstAlbumCleared()
		{
			award(AcType.firstAlbumPassed);
		}

		/// <summary>
		/// Called at every track clear (always 100%); perfect is the game over state CgameMgr sets
		/// when the song ends with 3 lives left.
		/// </summary>
		public void checkPerfectTrack()
		{
			if (game.gameMgr.gameOverState == EgameOverState.Perfect)
			{
				award(AcType.perfectTrack);
			}
		}

		/// <summary>
		/// Called at every track clear; getSongTimePlayedInSecs returns the song's length.
		/// </summary>
		public void check10minTrack()
		{
			if (game.music.getSongTimePlayedInSecs() > 600.0f)
			{
				award(AcType.tenMinTrack);
			}
		}

		public void set10HoursOfPlay()
		{
			award(AcType.tenHoursOfPlay);
		}

		public void setScore10Million()
		{
			award(AcType.scoreTenMillion);
		}

		public void setTimes100Mul()
		{
			award(AcType.hundredMul);
		}

		/// <summary>
		/// Called on each daredevil reward (5 s holding fire); ten in one track.
		/// </summary>
		public void checkDareDevil()
		{
			dareDevilCount++;
			if (dareDevilCount >= 10)
			{
				award(AcType.dareDevil);
			}
		}

		/// <summary>
		/// Called on each mini or super boss kill; eight since the game started.
		/// </summary>
		public void checkKill8Bosses()
		{
			bossKills++;
			if (bossKills >= 8)
			{
				award(AcType.killBosses);
			}
		}

		/// <summary>
		/// Called on each scored kill; a hundred without losing the ship.
		/// </summary>
		public void check100KillStrek()
		{
			killStreak++;
			if (killStreak >= 100)
			{
				award(AcType.killStreak);
			}
		}

		// ship lost
		public void clearKillStrek()
		{
			killStreak = 0;
		}

		// player fired or ship lost
		public void clearDontFireFor1Min()
		{
			noFireTimer = 0.0f;
		}

		public void setMillionAlbum()
		{
			award(AcType.millionAlbum);
		}

		private void setInfo(AcType type, string title, string subTitle, int score)
		{
			info[(int)type].type = type;
			info[(int)type].achieved = false;
			info[(int)type].title = title;
			info[(int)type].subTitle = subTitle;
			info[(int)type].score = score;
		}

		/// <summary>
		/// Awards once: marks it, adds its score and shows the banner.
		/// </summary>
		private void award(AcType type)
		{
			int i = (int)type;

			if (info[i].achieved)
			{
				return;
			}

			info[i].achieved = true;
			ac_score += info[i].score;
			game.spotEffectMgr.doAchievement(info[i].title + " - " + info[i].score);
		}
	}
}

/*
 * Drives controller rumble from three countdown timers, which the do...Rumble methods set and
 * process runs down each frame on non-paused time. Only one timer runs at a time, in the priority
 * kill, menu, warn, so a lower one waits while a higher one is active. When none is active, both
 * motors are set to zero every frame. Kill and warn rumbles also reach player two in co-op, but
 * menu rumble reaches only player one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace AudioGame
{
	/// <summary>
	/// vibration wheel rumble manager
	/// </summary>
	public class CvibeMgr
	{
		private Game1 game;
		private float killTimer;
		private float menuTimer;
		private float warnTimer;
		
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="gamePtr">pointer to central class</param>
		public CvibeMgr(Game1 gamePtr)
		{
			game = gamePtr;
		}
		
		/// <summary>
		/// process
		/// </summary>
		public void process()
		{
			if(killTimer>0.0f)
			{
				killTimer -= game.nonPauseFrameTime;
				if(killTimer>0.0f)
				{
					// The low motor follows currBoostScale and the high motor runs 0.2 stronger.
					GamePad.SetVibration(game.playerIndex[0],
						game.currBoostScale,game.currBoostScale+0.2f);
					if(game.coopMode)
					{
						GamePad.SetVibration(game.playerIndex[1],
							game.currBoostScale,game.currBoostScale+0.2f);						
					}
				}
				else
				{
					// Clamped to zero so that the else-if chain falls through to the other timers
					// on the next frame.
					killTimer = 0.0f;
					GamePad.SetVibration(game.playerIndex[0],
						0.0f,0.0f);
					if(game.coopMode)
					{
						GamePad.SetVibration(game.playerIndex[1],
							0.0f,0.0f);						
					}
				}
			}
			else if(menuTimer>0.0f)
			{
				menuTimer -= game.nonPauseFrameTime;
				if(menuTimer>0.0f)
				{
					GamePad.SetVibration(game.playerIndex[0],
						0.0f,0.5f);
				}
				else
				{
					menuTimer = 0.0f;
					GamePad.SetVibration(game.playerIndex[0],
						0.0f,0.0f);
				}
			}
			else if(warnTimer>0.0f)
			{
				warnTimer -= game.nonPauseFrameTime;
				if(warnTimer>0.0f)
				{
					GamePad.SetVibration(game.playerIndex[0],
						0.7f,0.0f);
					if(game.coopMode)
					{
						GamePad.SetVibration(game.playerIndex[1],
							0.7f,0.0f);						
					}
				}
				else
				{
					warnTimer = 0.0f;
					GamePad.SetVibration(game.playerIndex[0],
						0.0f,0.0f);
					if(game.coopMode)
					{
						GamePad.SetVibration(game.playerIndex[1],
							0.0f,0.0f);						
					}
				}
			}
			else
			{
				GamePad.SetVibration(game.playerIndex[0],
					0.0f,0.0f);
				if(game.coopMode)
				{
					GamePad.SetVibration(game.playerIndex[1],
						0.0f,0.0f);						
				}
			}
		}
		
		/// <summary>
		/// do kill rumble
		/// </summary>
		public void doKillRumble()
		{
			// Ignored during the splash screen; a repeat call restarts the 0.5 second timer rather
			// than adding to it.
			if(game.gameMode!=EgameMode.MivaVex)
			{
				killTimer = 0.5f;
			}
		}
		
		/// <summary>
		/// do menu rumble
		/// </summary>
		public void doMenuRumble()
		{
			if(game.gameMode!=EgameMode.MivaVex)
			{
				menuTimer = 0.2f;
			}
		}	
		
		/// <summary>
		/// do warn rumble
		/// </summary>
		public void doWarnRumble()
		{
			if(game.gameMode!=EgameMode.MivaVex)
			{
				warnTimer = 0.2f;
			}
		}
	}
}

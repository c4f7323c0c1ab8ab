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
	/// screen for if the player has an xbox with the xbox management pack -> then they cant use the media player
	/// </summary>
	public class CxboxTestUI
	{
		private Game1 game;
		/// <summary>
		/// Seconds since the screen opened; input is ignored for the first half second.
		/// </summary>
		private float timer;
		
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="gamePtr">pointer to central class</param>
		public CxboxTestUI(Game1 gamePtr)
		{
			game = gamePtr;
		}
		
		/// <summary>
		/// beginning of menu
		/// </summary>
		public void openXboxTestScreen()
		{
			Color col = Color.Yellow;
			
			float middleX = Game1.width/2;
			float middleY = Game1.height/2;
			
			middleY -= 100;
			
			game.spotEffectMgr.doStampInEffect(strings.Attention,null,
				new Vector2(middleX,middleY),game.colTitle,0,1.0f,0.2f,true,true);	

			middleY += 50;				

			game.spotEffectMgr.doStampInEffect(strings.Error_MusicControl1,null,
				new Vector2(middleX,middleY),game.colBody,0,0.7f,0.3f,true,false);	
			
			middleY += 50;				
			
			game.spotEffectMgr.doStampInEffect(strings.Error_MusicControl2,null,
				new Vector2(middleX,middleY),game.colBody,0,0.7f,0.4f,true,false);			
			
			game.buttonBarUI.setButton(Ebuttons.B,true,"QUIT GAME");
			
			timer = 0.0f;
		}
		
		/// <summary>
		/// process
		/// </summary>
		public void process()
		{
			timer += game.frameTimeX;
			
			if(timer<0.5f)
			{
				return;
			}
			
			// Once the game gets media control it leaves this screen by itself and starts a random
			// song.
			if(MediaPlayer.GameHasControl)
			{
				game.music.playRandomSong();
				game.setGameMode(EgameMode.PressStart);
			}
			
			// Any of the four pads can quit, and the B check uses the current state, not a release
			// edge.
			for(PlayerIndex i=PlayerIndex.One;i<=PlayerIndex.Four;i++)
			{
				if(GamePad.GetState(i).Buttons.B == ButtonState.Pressed)
				{
					game.Exit();
				}				
			}			
		}
		
		/// <summary>
		/// draw
		/// </summary>
		public void draw()
		{
			
		}		
	}
}

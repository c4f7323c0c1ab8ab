/*
 * Shows the startup splash: a logo fading in over a white screen, with a photosensitive seizure
 * warning stamped beneath it. openMivaVexScreen must run first to reset the fade and timer and
 * queue the text. After that, process runs each frame and ignores input for the first second. Then
 * a released A or Start on any pad makes that pad player one, starts a random song and moves to
 * the press-start mode, while a released B exits the game.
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
	/// splash screen with seizure warning
	/// </summary>
	public class CmivaVexUI
	{
		private Game1 game;
		private float timer;
		/// <summary>
		/// One slot per pad, indexed by PlayerIndex, holding last frame's state so that a button
		/// only counts on the frame it goes from pressed to released.
		/// </summary>
		private GamePadState[] oldPad = new GamePadState[4];
		/// <summary>
		/// Logo opacity, which rises by 5 per frame from 0 and lands exactly on 255 after 51
		/// frames.
		/// </summary>
		private byte alpha;
		
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="gamePtr">pointer to central class</param>
		public CmivaVexUI(Game1 gamePtr)
		{
			game = gamePtr;
		}
		
		/// <summary>
		/// open menu
		/// </summary>
		public void openMivaVexScreen()
		{
			//screen fx
			game.spotEffectMgr.clearSpotEffects();		
			
			//start at 0
			alpha = 0;
			timer = 0.0f;
			
			Color col = Color.White;
			col.R = 148;
			col.G = 205;
			col.B = 222;
			
			
			game.spotEffectMgr.doStampInEffect("WARNING",null,
				new Vector2((float)(Game1.width/2),(float)(Game1.height-game.safeY-70)),
				col,0,0.8f,0.1f,true,false);
			game.spotEffectMgr.doStampInEffect("Photosensitive Seizures",null,
				new Vector2((float)(Game1.width/2),(float)(Game1.height-game.safeY-40)),
				col,0,0.6f,0.2f,true,false);
			game.spotEffectMgr.doStampInEffect("This game uses full screen strobing effects",null,
				new Vector2((float)(Game1.width/2),(float)(Game1.height-game.safeY-10)),
				col,0,0.6f,0.3f,true,false);	
			
			game.buttonBarUI.setButton(Ebuttons.A,true,"OK");
			game.buttonBarUI.setButton(Ebuttons.B,true,"EXIT");
		}
		
		/// <summary>
		/// process
		/// </summary>
		public void process()
		{
			bool start = false;
			
			if(alpha<255)
			{
				alpha+=5;
				if(alpha>255)
				{
					alpha = 255;
				}
			}			
			
			timer += game.frameTimeX;
			
			// Before one second has passed the pads are not read and oldPad is not updated, so a
			// button held through that second only counts once it has been seen pressed and then
			// released.
			if(timer<1.0f)
			{
				return;
			}
			
			
			//exit
			for(PlayerIndex i=PlayerIndex.One;i<=PlayerIndex.Four;i++)
			{
				if(oldPad[(int)i].Buttons.B == ButtonState.Pressed)
				{
					if(GamePad.GetState(i).Buttons.B == ButtonState.Released)
					{
						game.Exit();
					}
				}									
			}
			
			//any player
			for(PlayerIndex i=PlayerIndex.One;i<=PlayerIndex.Four;i++)
			{
				if(oldPad[(int)i].Buttons.Start == ButtonState.Pressed)
				{
					if(GamePad.GetState(i).Buttons.Start == ButtonState.Released)
					{
						start = true;
						// If several pads release in the same frame, the highest-numbered one
						// wins, because later loop passes overwrite this.
						game.playerIndex[0] = i;
					}
				}	
				if(oldPad[(int)i].Buttons.A == ButtonState.Pressed)
				{
					if(GamePad.GetState(i).Buttons.A == ButtonState.Released)
					{
						start = true;
						game.playerIndex[0] = i;
					}
				}			
				// Stored only after both checks, so the B loop above also compares against the
				// previous frame's state.
				oldPad[(int)i] = GamePad.GetState(i);
			}
			
			if(start == true)
			{
				//select random
				game.music.playRandomSong();								
				game.setGameMode(EgameMode.PressStart);
			}
		}
		
		/// <summary>
		///  draw
		/// </summary>
		public void draw()
		{
			Vector2 pos = Vector2.Zero;
			Color col = game.colWhite;
			
			game.graphics.GraphicsDevice.Clear(game.colWhite);
			pos.X = 384;
			pos.Y = 104;
			col.A = alpha;
			game.sysSpriteDraw(game.mivaVex,
				pos,null,col,0,Vector2.Zero,1,SpriteEffects.None);
		}
		
		
	}
}

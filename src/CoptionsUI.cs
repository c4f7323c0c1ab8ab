/*
 * Lets player one pick music and sound-effect volumes from two side-by-side menus of ten steps.
 * openOptionsScreen builds the items and selects the current levels. process previews each change
 * live on the media player and audio manager, but keeps it in the pending fields. B then restores
 * the stored volumes, A copies the pending values into the game and requests a save, and either
 * button returns to the main menu.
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
	/// UI for options screen
	/// </summary>
	public class CoptionsUI
	{
		private Game1 game;
		private float timer;
		private float newVolVolume;
		private float newSfxVolume;
		private int volCurrSel;
		private int sfxCurrSel;
		private CUIMenu volMenu;
		private CUIMenu sfxMenu;
		
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="gamePtr">pointer to central class</param>
		public CoptionsUI(Game1 gamePtr)
		{
			game = gamePtr;
			volMenu = new CUIMenu(game);
			sfxMenu = new CUIMenu(game);
			
			// The height shrinks as the safe area grows: safeY 36 gives 720 - 186*2 = 348.
			volMenu.setPosSize(game.safeX+180,
					game.safeY+200,
					400,
					(720-(game.safeY+150)*2));

			sfxMenu.setPosSize(game.safeX+680,
					game.safeY+200,
					400,
					(720-(game.safeY+150)*2));							
		}
		
		/// <summary>
		/// beginning of menu
		/// </summary>
		public void openOptionsScreen()
		{
			
			//build ui

			float offY = game.safeY+20;
			float middleX = (float)(Game1.width/2);
			
			game.spotEffectMgr.doStampInEffect("OPTIONS",null,
				new Vector2(middleX,offY),game.colTitle,0,1.0f,0.2f,true,true);
			
			game.spotEffectMgr.doStampInEffect("MUSIC VOLUME",null,
				new Vector2(middleX-250,offY+100),game.colBody,0,0.8f,0.2f,true,false);		
			
			game.spotEffectMgr.doStampInEffect("SFX VOLUME",null,
				new Vector2(middleX+250,offY+100),game.colBody,0,0.8f,0.2f,true,false);					
			
			volMenu.clearMenuItems();
			sfxMenu.clearMenuItems();
			volMenu.setActive(true);
			sfxMenu.setActive(false);					
			// The items carry the values 1 to 10, each labelled with its own number.
			for(int i=1;i<=10;i++)
			{
				string blank = ""+i;
				Color col = game.colBody;
				volMenu.addItem(i,blank, "", true,col);
				sfxMenu.addItem(i,blank, "", true,col);
			}
			
			timer = 0.0f;
			game.buttonBarUI.setButton(Ebuttons.A,true,"ACCEPT");
			game.buttonBarUI.setButton(Ebuttons.B,true,"CANCEL");
			
			// 0.7f is stored just below 0.7, so 0.7f*10 can truncate to 6; this case pins that
			// level to index 7.
			if(game.masterVolume == 0.7f)
			{	
				volMenu.setSelectIdx(7);
			}
			else
			{
				volMenu.setSelectIdx((int)(game.masterVolume*10));
			}
			
			
			if(game.sfxVolume == 0.7f)
			{	
				sfxMenu.setSelectIdx(7);
			}
			else
			{
				sfxMenu.setSelectIdx((int)(game.sfxVolume*10));
			}			
			
			// Recorded so that process reacts only to later changes of selection.
			sfxCurrSel = sfxMenu.getSelectIdx();
			volCurrSel = volMenu.getSelectIdx();
			
			newSfxVolume = game.sfxVolume;
			newVolVolume = game.masterVolume;
		}
		
		/// <summary>
		/// process
		/// </summary>
		public void process()
		{
			timer += game.frameTimeX;
			
			volMenu.process();
			sfxMenu.process();
			
			// The menus still animate during the first half second, but input is ignored.
			if(timer<0.5f)
			{
				return;
			}
			
			//get inputs to select left or right
			if(game.padState[0].ThumbSticks.Left.X > 0.25f ||
				game.padState[0].DPad.Right == ButtonState.Pressed)
			{
				sfxMenu.setActive(true);
				volMenu.setActive(false);
			}
			if(game.padState[0].ThumbSticks.Left.X < -0.25f ||
				game.padState[0].DPad.Left == ButtonState.Pressed)
			{
				sfxMenu.setActive(false);
				volMenu.setActive(true);
			}
			// Only the active menu is read, and the selection index times 0.1 gives the volume, so
			// index 7 gives 0.7.
			if(volMenu.getActive()==true && volMenu.getSelectIdx() != volCurrSel)
			{
				newVolVolume = volMenu.getSelectIdx()*0.1f;
				volCurrSel = volMenu.getSelectIdx();
				MediaPlayer.Volume = newVolVolume;
			}
			if(sfxMenu.getActive()==true && sfxMenu.getSelectIdx() != sfxCurrSel)
			{
				newSfxVolume = sfxMenu.getSelectIdx()*0.1f;
				sfxCurrSel = sfxMenu.getSelectIdx();
				game.audioMgr.setSFXVolume(newSfxVolume);
			}						
			if(game.oldPadState[0].Buttons.B == ButtonState.Pressed &&
					game.padState[0].Buttons.B == ButtonState.Released)
			{
				// Cancel undoes the live preview by reapplying the stored volumes.
				game.audioMgr.setSFXVolume(game.sfxVolume);
				MediaPlayer.Volume = game.masterVolume;
				game.setGameMode(EgameMode.MainMenu);
			}
			if(game.oldPadState[0].Buttons.A == ButtonState.Pressed &&
					game.padState[0].Buttons.A == ButtonState.Released)
			{
				//save options
				game.masterVolume = newVolVolume;
				game.sfxVolume = newSfxVolume;
				game.saveMgr.requestSave();
				game.setGameMode(EgameMode.MainMenu);
			}			
		}
		
		/// <summary>
		/// draw
		/// </summary>
		public void draw()
		{
			sfxMenu.draw();		
			volMenu.draw();
		}		
	}
}

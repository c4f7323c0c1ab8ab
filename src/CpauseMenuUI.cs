/*
 * Runs the in-game pause menu with two items, resume and quit. Opening it sets the button bar,
 * selects the first item and pauses the media player; process resumes playback and returns to
 * Playing when resume is chosen or B is pressed, and for quit hands off to a confirmation screen
 * given Paused and MainMenu as its two destination modes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

//===========================================================================

namespace AudioGame
{
  //the main pause menu UI class
  public class CpauseMenuUI
  {
    Game1     game;
    CUIMenu   pauseMenu;

    //--------

    public CpauseMenuUI(Game1 gamePtr)
    {
      game        = gamePtr;
      pauseMenu   = new CUIMenu(game);
      
      //set pause menu
      pauseMenu.clearMenuItems();

      int posX = game.safeX;
      int posY = 100;
      // The menu fills the width inside the safe margins with 100 pixels above and below, so
      // height is 720-200=520.
      int width = 1280 - posX * 2;
      int height = 720 - posY * 2;
      pauseMenu.setPosSize(posX, posY, width, height);

      pauseMenu.addItem(0, strings.ResumeGame, "", true, game.colWhite);
      pauseMenu.addItem(1, strings.QuitGame, "", true, game.colWhite);
    }

    //--------

    public void openPauseMenu()
    {
      //set buttons
      game.buttonBarUI.setButton(Ebuttons.A,true,strings.OK);
      game.buttonBarUI.setButton(Ebuttons.B,true,strings.Back);

      //set selected item index to first one
      pauseMenu.setSelectIdx(0);

      //pause music, if any
      MediaPlayer.Pause();
    }

    //--------

    public void process()
    {
      pauseMenu.process();

      if(pauseMenu.isSelectPressed())
      {
        game.audioMgr.playUiSelect();
        pauseMenu.clearButtonPress();
        if(pauseMenu.getSelectIdx() == 0)
        {
          MediaPlayer.Resume();
          game.setGameMode(EgameMode.Playing);
        }
        // Quit leaves the music paused while the confirmation screen is up.
        if(pauseMenu.getSelectIdx() == 1)
        {
          game.confirmUI.setConfirmMsg(strings.QuitGame, strings.AreYouSure, EgameMode.Paused, EgameMode.MainMenu);
          game.setGameMode(EgameMode.Confirm);
        }
      }

      // B is handled the same as choosing resume.
      if(pauseMenu.isBackPressed())
      {
        game.audioMgr.playUiBack();
        pauseMenu.clearButtonPress();

        //start the music back up
        MediaPlayer.Resume();
        game.setGameMode(EgameMode.Playing);
      }
  }

    //--------

    public void draw()
    {
      pauseMenu.draw();
    }
  }
}

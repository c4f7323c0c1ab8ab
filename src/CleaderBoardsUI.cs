/*
 * Shows a leaderboard screen as two side-by-side menus, gamertags on the left and formatted scores
 * on the right. openLeaderBoardScreen sets the title and B button, asks game.leaderBoard to
 * generate results and fills both menus row by row; process then advances a timer and, once half a
 * second has passed, returns to the main menu on B and lets both menus handle input.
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
  //the Leader board screen class
  public class CleaderBoardsUI
  {
    Game1   game;
    float   timer;

    CUIMenu GamerTagMenu;
    CUIMenu ScoreMenu;

    //--------

    public CleaderBoardsUI(Game1 gamePtr)
    {
      game = gamePtr;

      GamerTagMenu  = new CUIMenu(game);
      ScoreMenu     = new CUIMenu(game);

      GamerTagMenu.setPosSize(game.safeX + 100, game.safeY + 200, 1280 - game.safeX * 2, 720 - (game.safeY + 150) * 2);
      // Both menus share width, height and top; the score column starts 300 pixels right of the
      // gamertag column so rows line up.
      ScoreMenu.setPosSize(game.safeX + 400, game.safeY + 200, 1280 - game.safeX * 2, 720 - (game.safeY + 150) * 2);

      ScoreMenu.setDrawHighlight(false);
    }

    //--------

    public void openLeaderBoardScreen()
    {
      Color colTitle = game.colWhite;
      float titleYDelay = 0.2f;

      //set title
      game.spotEffectMgr.doStampInEffect(strings.Leaderboard, null, new Vector2(640, 0 + game.safeY + 20), game.colTitle, 0, 1, titleYDelay, true, true);

      //set buttons
      game.buttonBarUI.setButton(Ebuttons.B,true,strings.Back);

      game.leaderBoard.generateResults();

      showResults();

      timer = 0;
    }

    //--------

    public void process()
    {
      // The timer is reset when the screen opens, so for the first half second no input is
      // handled, B included.
      timer += game.frameTimeX;

      //only check for back button after a delay
      if(!(timer >= 0.5f)) return;
      
      //check for back
      if(game.oldPadState[0].Buttons.B == ButtonState.Pressed && game.padState[0].Buttons.B == ButtonState.Released)
      {
        // B counts on release: pressed last frame and released this frame.
        game.setGameMode(EgameMode.MainMenu);
      }
      
      GamerTagMenu.process();
      ScoreMenu.process();
    }

    //--------

    public void draw()
    {
      GamerTagMenu.draw();
      ScoreMenu.draw();
    }

    //--------

    void showResults()
    {
      int i;
      long score = 0;
      string gamertag = "";
      string scoreString;

      GamerTagMenu.clearMenuItems();
      ScoreMenu.clearMenuItems();

      // Always asks for twenty rows, adding one item to each menu per row so row i lines up in
      // both; score and gamertag are reused across rows through ref.
      for(i=0; i<20;i++)
      {
        //get result
        game.leaderBoard.getResult(i, ref score, ref gamertag);

        //convert to string
        scoreString = score.ToString();
        game.convertNumToScore(ref scoreString);

        //add to lists
        GamerTagMenu.addItem(0, gamertag, "", false, game.colBody);
        ScoreMenu.addItem(0, scoreString, "", false, game.colBody);
      }
    }
  }
}

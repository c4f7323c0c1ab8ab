/*
 * Runs the difficulty selection screen, a four-item vertical menu that starts on NORMAL.
 * openDifficultyScreen must be called on entry: it restarts the input timer, sets the A/B button
 * hints and decides from the player's rank whether INSANE is unlocked. process then feeds the menu
 * each frame and acts on the A or B button being released. Confirming stores the chosen difficulty
 * and starts the intro, while B returns to music selection. draw shows a short description under
 * whichever item is highlighted.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace AudioGame
{
  public class CdifficultyUI
  {
    private Game1 game;
    private float timer;
    private bool elite;
    private CUIMenu menu;

    public CdifficultyUI( Game1 gamePtr )
    {
      game = gamePtr;

      menu = new CUIMenu( game );
      // The box spans the width inside the horizontal safe margins and sits 100 px below the top
      // safe margin; its height is 720 - 2*(safeY+150), so with safeY 36 it is 348 px.
      menu.setPosSize( game.safeX, game.safeY + 100, 1280 - game.safeX * 2, 720 - (game.safeY + 150) * 2 );
      menu.clearMenuItems();
      menu.addItem( 0, "EASY", "", true, game.colBody );
      menu.addItem( 1, "NORMAL", "", true, game.colBody );
      menu.addItem( 2, "HARDCORE", "", true, game.colBody );
      menu.addItem( 3, "INSANE", "", true, game.colBody );

      menu.setSelectIdx( 1 );
    }

    public void openDifficultyScreen()
    {
      // xp holds the vertical position and yp the horizontal one, so the title stamps centred at
      // x=640, 20 px below the top safe margin.
      float xp = game.safeY + 20;
      float yp = 1280 / 2;
      game.spotEffectMgr.doStampInEffect( "SELECT DIFFICULTY",null, new Vector2( yp, xp ), game.colTitle, 0, 1, 0.2f, true, true );
      timer = 0;

      game.buttonBarUI.setButton( Ebuttons.A, true, "OK" );
      game.buttonBarUI.setButton( Ebuttons.B, true, "BACK" );

      // Rank 26 or higher unlocks INSANE; below that the item stays selectable but is drawn red
      // and refuses confirmation.
      if ( game.rankMgr.getCurrentRank() < 26 )
        elite = false;
      else
        elite = true;

      if (elite)
        menu.getItem(3).setColour(game.colBody);
      else
        menu.getItem(3).setColour(game.colRed);
    }

    public void process()
    {
      timer += game.frameTimeX;

      menu.process();

      // Input is ignored for the first half second after opening, though the menu still animates
      // and moves.
      if ( timer < 0.5f )
        return;

      // Acting on a press in the previous frame followed by a release now triggers once per click,
      // on release.
      if ( game.oldPadState[ 0 ].Buttons.A == ButtonState.Pressed )
      {
        if ( game.padState[ 0 ].Buttons.A == ButtonState.Released )
        {
          // A locked INSANE plays the back sound and stays on this screen.
          if ( menu.getSelectIdx() == 3 && elite == false )
          {
            game.audioMgr.playUiBack();
            return;
          }
          else
          {
            game.audioMgr.playUiSelect();
            // The menu index is cast straight to Edifficulty, so items 0 to 3 must stay in the
            // same order as the enum values.
            game.gameMgr.gameDifficulty = (Edifficulty)menu.getSelectIdx();
            game.startIntro();
            return;
          }
        }
      }

     if ( game.oldPadState[ 0 ].Buttons.B == ButtonState.Pressed )
      {
        if ( game.padState[ 0 ].Buttons.B == ButtonState.Released )
        {
          game.audioMgr.playUiSelect();
          // Both music-select screens are flagged, so whichever one the SelectMusic mode shows
          // knows it was reached from here.
          game.musicSelectUI.fromDifficulty = true;
          game.musicSelectPCUI.fromDifficulty = true;
          game.setGameMode( EgameMode.SelectMusic );
        }
      }

    }

    public void draw()
    {
      Vector2 pos = Vector2.Zero;
      menu.draw();

      // Descriptions are centred horizontally at y=570, and a second line goes 40 px lower.
      pos.X = 1280 / 2;
      pos.Y = 570;

      if ( menu.getSelectIdx() == 0)
      {
        game.drawString( "Fewer Enemies and Reduced Visual Feedback. Great For Beginners.", pos, 0, game.colTitle, 0.8f, true, true, true, true );
      }
      else if ( menu.getSelectIdx() == 1 )
      {
        game.drawString( "Standard Play", pos, 0, game.colTitle, 0.8f, true, true, true, true );
      }
      else if ( menu.getSelectIdx() == 2 )
      {
        game.drawString( "More Enemies and Intense Visual Feedback.", pos, 0, game.colTitle, 0.8f, true, true, true, true );
        pos.Y += 40;
        game.drawString( "The Ultimate Experience, Not For The Faint Hearted!", pos, 0, game.colTitle, 0.8f, true, true, true, true );
      }
      else if ( menu.getSelectIdx() == 3 )
      {
        game.drawString( "For Jedi only!", pos, 0, game.colTitle, 0.8f, true, true, true, true );
        pos.Y += 40;

        if ( elite == true )
          game.drawString ( "The circle is now complete...", pos, 0, game.colTitle, 0.8f, true, true, true, true );
        else
          game.drawString( "** UNLOCKED AT ELITE RANK **", pos, 0, game.colTitle, 0.8f, true, true, true, true );
      }
    }
  }
}

/*
 * Shows a No/Yes confirmation prompt. setConfirmMsg stores two message lines plus the modes to use
 * for cancel and for confirm. openConfirmUI must then be called to reset the selection, stamp the
 * messages and label the button bar. process runs each frame and passes the choice to
 * game.setGameMode, while draw renders only the menu.
 */
namespace AudioGame {
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class CconfirmUI
{
  private Game1 game = null;

  private float timer = 0.0f;
  private String msg1;
  private String msg2;
  private EgameMode prevGameMode;
  private EgameMode nextGameMode;

  CUIMenu menu;

  public CconfirmUI(Game1 gamePtr)
  {
    game = gamePtr;

    menu = new CUIMenu(game);
    menu.clearMenuItems();

    int X = game.safeX;
    int Y = 100;
    int W = Game1.width-(X+X);
    int H = Game1.height-(Y+Y);

    menu.setPosSize(X,Y,W,H);

    // process tests item indices 0 (No) and 1 (Yes), so reordering these needs matching changes
    // there.
    menu.addItem(0,strings.No,"",true,game.colWhite);
    menu.addItem(1,strings.Yes,"",true,game.colWhite);
  }

  public void setConfirmMsg(String eMsg1, String eMsg2, EgameMode tprevGameMode, EgameMode tnextGameMode)
  {
    msg1 = eMsg1;
    msg2 = eMsg2;
    nextGameMode = tnextGameMode;
    prevGameMode = tprevGameMode;
  }

  public void openConfirmUI()
  {
    menu.setSelectIdx(0);
    menu.clearButtonPress();

    float posX = (float)(1280/2.0f);
    float posY = (float)(720/2.0f);
    posY -=200;
    // title
    game.spotEffectMgr.doStampInEffect(msg1,null,new Vector2(posX,posY), game.colBody,0.0f, 0.7f, 0.3f,true,false);
    posY+=40;
    game.spotEffectMgr.doStampInEffect(msg2,null,new Vector2(posX,posY), game.colBody,0.0f, 0.7f, 0.4f,true,false);

    game.buttonBarUI.setButton(Ebuttons.A, true, strings.OK);
    game.buttonBarUI.setButton(Ebuttons.B, true, strings.Cancel);

    timer=0.0f;
  }

  public void process()
  {
    timer += game.frameTimeX;

    menu.process();

    // Choices are ignored for half a second after openConfirmUI resets timer, though the menu
    // still processes each frame.
    if (timer < 0.5f)
      return;

    if (menu.isBackPressed()==true)
    {
      menu.clearButtonPress();
      game.setGameMode(prevGameMode);
      return;
    }

    if (menu.isSelectPressed()==true)
    {
      menu.clearButtonPress();

      if (menu.getSelectIdx()==0)
      {
        game.setGameMode(prevGameMode);
      }

      if (menu.getSelectIdx()==1)
      {
        game.setGameMode(nextGameMode);
      }
    }
  }

  public void draw()
  {
    menu.draw();
  }

}
}

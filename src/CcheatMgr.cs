/*
 * Watches player one's D-pad for one fixed six-press sequence and toggles an invincibility flag
 * each time it is entered. Each process call compares this frame's pad state with the previous
 * frame's, appends new presses to a rolling list and checks the list after every press; other code
 * reads the flag through invincibiliyActive.
 */
using System.Collections.Generic;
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
  //the cheat manager class
  public class CcheatMgr
  {
    Game1 game;

    bool invincibilityActive;

    List<Buttons> buttonList = new List<Buttons>();


    //--------

    public CcheatMgr(Game1 gamePtr)
    {
      game = gamePtr;

      invincibilityActive = false;

      buttonList.Clear();
    }

    //--------

    public void process()
    {
      // Player one's D-pad presses, the last six kept, oldest first
      foreach(Buttons b in new Buttons[] { Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight })
      {
        // A press counts only on the frame the button goes from up to down, so holding a direction
        // adds it once.
        if(game.padState[0].IsButtonDown(b) && game.oldPadState[0].IsButtonUp(b))
        {
          buttonList.Add(b);
          // Capping at six keeps only the latest presses; the sequence, oldest first, is Right,
          // Down, Right, Left, Left, Down.
          if(buttonList.Count > 6) buttonList.RemoveAt(0);
          checkCheat();
        }
      }
    }

    //--------

    private void checkCheat()
    {
      if(buttonList.Count != 6) return;
      if(buttonList[5]==Buttons.DPadDown && buttonList[4]==Buttons.DPadLeft && buttonList[3]==Buttons.DPadLeft && buttonList[2]==Buttons.DPadRight &&
         buttonList[1]==Buttons.DPadDown && buttonList[0]==Buttons.DPadRight)
      {
        Vector2 pos = Vector2.Zero;
        pos.X =640;
        pos.Y = 360;
        // The list is not cleared here, so the same sequence entered again flips the flag back;
        // the centred announcement at (640,360) names the new state.
        invincibilityActive = !invincibilityActive;
        if(invincibilityActive)
          game.spotEffectMgr.doStampOutEffect("Invincibility Active", null, pos, game.colWhite, 0f, 0.35f, 0f, false);
        else
          game.spotEffectMgr.doStampOutEffect("Invincibility Deactivated", null, pos, game.colWhite, 0f, 0.35f, 0f, false);
      }
    }

    //--------

    public bool invincibiliyActive()
    {
      return invincibilityActive;
    }

    //--------

  }

}

/*
 * Lists the four difficulty levels, numbered 0 for Easy to 3 for Insane in declaration order.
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
	//types of difficulty
	public enum Edifficulty
	{
		Easy,
		Medium,
		Hard,
		Insane,
	}

}

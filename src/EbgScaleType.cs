/*
 * Lists the kinds of background scaling; NumTypes holds the count of the kinds before it, 3.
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
	//bg scale type
	public enum EbgScaleType
	{
		Wobble,
		In,
		Out,
		NumTypes,
	}
	
}

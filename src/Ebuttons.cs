/*
 * Names the button-bar slots used with setButton; numButtons is their count, 4.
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
	/// types of button
	/// </summary>
	public enum Ebuttons
	{
		A,
		B,
		X,
		Y,
		numButtons,
	}
}

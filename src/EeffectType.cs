/*
 * Lists the kinds of effect that can be fired; NumTypes is their count, 6.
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
	//types of effects fired
	public enum EeffectType
	{
		ExploThrust,
		DebrisThrust,
		TurretPreFire,

		Debris,
		Flash,
		Ring,

		NumTypes,
	}

}

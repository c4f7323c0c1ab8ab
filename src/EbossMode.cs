/*
 * Lists the states a boss moves between, from entering and waiting through its several attack
 * patterns.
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
	//boss mode
	public enum EbossMode
	{
		Entrance, 				//coming in
		Waiting,				//hanging back just doing healthbar
		TurretPreFire,
		TurretFire,
		MissileFire,
		RadialMissileFire,
		SweepBlobFire,
	}

}

using System.Linq;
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
	//types of missles fired
	public enum EMissleType
	{
		Laser,			//standard
		Missile,		//standard
		AIBlob,			//tracks target
		Flare,			//bounces off walls slowly		
 		/// <summary>
 		/// SuperBomb explodes on contact; SuperBomb2 clears the screen after a time.
 		/// </summary>
 		SuperBomb,		//clears screen and explodes on contact
 		SuperBomb2,		//clears screen after time
 		BossTurretFire, //from a boss ship
 		/// <summary>
 		/// Count of missile types, not a missile; keep it last.
 		/// </summary>
 		NumTypes,
	}

}

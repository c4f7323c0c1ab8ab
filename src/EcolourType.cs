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
	/// types of colour generation
	/// </summary>
	public enum EcolourType
	{
		Tri,					//tri based
		CompSmall,				//small tri
		CompBig,				//big tri
		Arc,					//arc colours
		Sat,					//for smoothing
		/// <summary>
		/// Rand1 is not used, per the note; kept so later values keep their numbers.
		/// </summary>
		Rand1,					//particle one - not used
		Rand2,
		/// <summary>
		/// Count of colour types, not a type; keep it last.
		/// </summary>
		NumTypes,
	}
}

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
	/// achievement type
	/// </summary>
	public enum AcType
	{
		/// <summary>
		/// Order matters: the save file holds one flag per value, so inserting or reordering breaks
		/// old saves.
		/// </summary>
		firstTrackPassed=0,		//pass 1st track of albums
		firstAlbumPassed,		//pass 1st album
		perfectTrack,			//gain 100% on a song
		tenHoursOfPlay,			//play for 10 hours
		scoreTenMillion,		//score 10 million points
		dontFireForOneMin,		//dont fire for 1 min
		hundredMul,				//get 100 multiplier
		killBosses,
		killStreak,
		dareDevil,
		millionAlbum,			//get a million points out of one album
		tenMinTrack,			//play a song longer than 10 minutes
		/// <summary>
		/// Count of types; sizes the achievement loops in save and load, and is not itself an
		/// achievement.
		/// </summary>
		numTypes,
	}
	
	/// <summary>
	/// achievement information
	/// </summary>
	public struct AcInfo
	{
		public AcType	type;
		public bool 	achieved;
		public string 	title;
		public string 	subTitle;
		public int score;

	};	
}

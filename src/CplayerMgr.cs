/*
 * Keeps the player's per-song records: title, album, artist, best score and best completion
 * fraction. Records are merged on an exact match of title, album and artist, and are looked up by
 * a linear scan. They can be sorted by score, summed per album or scanned for the overall best.
 * The loading code appends them unmerged by passing justAdd.
 */
using System;

using System.Collections.Generic;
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
	public class CsongSave
	{
		public string 	title;
		public string 	album;
		public string 	artist;
		public float	percentComplete;
		public int		score;
	}
	
	/// <summary>
	/// Orders by score, highest first: a higher score compares as less, so List.Sort puts it ahead.
	/// </summary>
	public class CsongSaveComparer : IComparer<CsongSave>
    {
        public int Compare(CsongSave c1, CsongSave c2)
        {
            if(c1.score<c2.score)
			{
				return 1;
			}
			if(c1.score>c2.score)
			{
				return -1;
			}
			return 0;
        }

    }	
	
	/// <summary>
	/// player manager class
	/// </summary>
	public class CplayerMgr
	{
		private Game1 game;

		private List<CsongSave> songSave = new List<CsongSave>();
		private CsongSaveComparer songCompare = new CsongSaveComparer();		
		
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="gamePtr">pointer to central class</param>
		public CplayerMgr(Game1 gamePtr)
		{
			game = gamePtr;
		}
		
		/// <summary>
		/// add or override a savesong
		/// </summary>
		/// <param name="title">title</param>
		/// <param name="album">album</param>
		/// <param name="artist">artist</param>
		/// <param name="score">score</param>
		/// <param name="percentComplete">complete</param>
		public void addSaveSong(string title,
				string album,
				string artist,
				int score,
				float percentComplete,
				bool justAdd)
		{
			//find existing song
			int idx = -1;
			// With justAdd the lookup is skipped, and a new record is always appended even if a
			// matching one exists.
			if(justAdd==false)
			{
				idx = findSong(title,album,artist);
			}
			if(idx == -1 || justAdd)
			{
				//add to list
				songSave.Add(new CsongSave());
				idx = songSave.Count-1;
				// A new record starts at score 0, so a negative incoming score leaves it at 0.
				songSave[idx].score = 0;
				songSave[idx].percentComplete = percentComplete;
			}			
			
			songSave[idx].title = title;
			songSave[idx].album = album;
			songSave[idx].artist = artist;
			
			// Both fields keep their best value: adding score 500 and then 300 leaves 500.
			if(score>songSave[idx].score)
			{
				songSave[idx].score = score;				
			}
			
			if(percentComplete>songSave[idx].percentComplete)
			{
				songSave[idx].percentComplete = percentComplete;
			}
		}
		
		/// <summary>
		/// find a song save
		/// </summary>
		public int findSong(string title,
				string album,
				string artist)
		{
			for(int i=0;i<songSave.Count;i++)
			{
				// Records with score -1 are passed over in both searches.
				if(songSave[i].score == -1)
				{
					continue;
				}
		
				// The match is exact and case-sensitive, and the first match wins.
				if(title.Equals(songSave[i].title) &&
					album.Equals(songSave[i].album) &&
					artist.Equals(songSave[i].artist))
				{
					return i;
				}
			}			
			
			return -1;
		}

		/// <summary>
		/// find an album save
		/// </summary>
		public int findAlbum(string album,
				string artist)
		{
			for(int i=0;i<songSave.Count;i++)
			{
				if(songSave[i].score == -1)
				{
					continue;
				}				
				
				// Returns the album's first record, which callers use as an existence test.
				if(album.Equals(songSave[i].album) &&
					artist.Equals(songSave[i].artist))
				{
					return i;
				}
			}			
			
			return -1;
		}
		
		/// <summary>
		/// sortsongs
		/// </summary>
		public void sortSongs()
		{
			songSave.Sort(songCompare);
		}
		
		public CsongSave getSongSave(int idx)
		{
			return songSave[idx];
		}
		public int getNumSongSaves()
		{
			return songSave.Count;
		}
		
		public void calcAlbumStats(int albumMediaIdx,string album, string artist,ref int totalScore, ref float percentComplete)
		{
			string name;
			int idx;
			int i;
			float total = 0.0f;
			Album alb = null;
			try
			{
				// A null album name means the album's name and artist are read from the media
				// library at albumMediaIdx.
				if(album == null)
				{
					alb = game.music.mediaLibrary.Albums[albumMediaIdx];
					album = alb.Name;
					artist = alb.Artist.Name;
				}
				totalScore = 0;
				percentComplete = 0.0f;
				
				// If there is no saved record for the album, both results stay at zero.
				if(findAlbum(album,artist) == -1)
				{
					return;
				}
				
				if(alb == null)
				{
					alb = game.music.mediaLibrary.Albums[albumMediaIdx];
				}
			
				for(i=0;i<alb.Songs.Count;i++)
				{
					name = alb.Songs[i].Name;
					idx = findSong(name,album,artist);
					if(idx != -1)
					{
						totalScore += songSave[idx].score;
						total += songSave[idx].percentComplete;						
					}
				}
				
				// Averages over every song in the album, so unplayed songs count as 0: four songs
				// with saves at 1.0 and 0.5 give 1.5/4 = 0.375. An album with no songs gives 0/0,
				// which is NaN in float arithmetic.
				percentComplete = total/(float)alb.Songs.Count;
			}
			catch(Exception)
			{
				// Any failure while reading the library is reported through PCMediaLibraryLost,
				// and the results keep whatever was set before the throw.
				game.music.PCMediaLibraryLost();
			}
		}
		
		public void calcDefaltAlbumStats(ref int totalScore, ref float percentComplete)
		{
			string name;
			int idx;
			int i;
			totalScore = 0;
			percentComplete = 0.0f;
			float total = 0.0f;
			
			if(findAlbum("Beat Hazard Album","Various") == -1)
			{
				return;
			}
			
			// The default album always averages over ten song names.
			for(i=0;i<10;i++)
			{
				name = game.music.defaultSongName[i];
				idx = findSong(name,"Beat Hazard Album","Various");
				if(idx != -1)
				{
					totalScore += songSave[idx].score;
					total += songSave[idx].percentComplete;
				}
			}
			
			percentComplete = total/10.0f;
		}		
		
		/// <summary>
		/// clear save songs
		/// </summary>
		public void clearSaveSongs()
		{
			songSave.Clear();
		}
		
		/// <summary>
		/// gets the highest score
		/// </summary>
		public void getHighestScore(ref int score, ref string album, ref string track)
		{
			score = 0;
			
			// Ties keep the earliest record, and if nothing scores above 0, album and track are
			// left untouched.
			foreach(CsongSave songSave in songSave)
			{
				if(songSave.score>score)
				{
					score = songSave.score;
					album = songSave.album;
					track = songSave.title;
				}
			}
		}		
	}
}

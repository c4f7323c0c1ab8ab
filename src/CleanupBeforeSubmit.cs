/*
 * Plain records for albums and tracks, plus a comparer that orders albums by title when they are
 * sorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AudioGame
{
	public class CalbumInfo
	{
		public bool fromMediaLibrary;
		public int mediaAlbumIdx;
		public string title;
		public string artist;//only applies to albums
		public int totalScore;
		public float percentComplete;

	}
	public class CtrackInfo
	{
		public bool fromMediaLibrary;
		public int mediaTrackIdx;
		public string trackTitle;
		public string duration;
		public int score;
		public float percentComplete;
	}
	//////////////////////////////////////////////////////////////////
	public class CalbumComparer : IComparer<CalbumInfo>
	{
		///////////////////////////////////////////////////////////////
		public int Compare(CalbumInfo a1, CalbumInfo a2)
		{
			// Titles are compared character by character by code value, so the order is
			// case-sensitive: 'Z' (90) sorts before 'a' (97). When one title is a prefix of the
			// other, the shorter comes first, and equal titles give 0. Both titles must be
			// non-null.
			int i;
			for (i = 0; i < System.Math.Min(a1.title.Length, a2.title.Length); i++)
			{
				//ok, compare now
				if (a1.title[i] > a2.title[i])
				{
					return 1;
				}
				else if (a1.title[i] < a2.title[i])
				{
					return -1;
				}
			}

			//if it managed to get through the loop, the shorter title comes first
			return a1.title.Length.CompareTo(a2.title.Length);

		}
	}
}

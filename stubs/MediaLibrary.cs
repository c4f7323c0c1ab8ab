// Stand-in for XNA 3.1's music library (MediaSource, MediaLibrary, AlbumCollection, Album, Artist,
// SongCollection): the console's own library and a PC's shared one become folders of this machine.
// The LocalDevice source is the folder named by the setting AUDIOGAME_MUSIC, or ~/Music; a
// WindowsMediaConnect source, named as that folder, is there only when AUDIOGAME_PC_MUSIC names a
// PC's music folder. A library's albums are its folder's .ogg files, grouped by folder and ALBUM
// tag and sorted by name; an album's songs go in TRACKNUMBER order. A missing TITLE, ALBUM or
// ARTIST tag is taken from the file's name, its folder's name or the folder above. Songs are
// MonoGame's, made with Song.FromUri when first asked for; each holds an OpenAL source, so at most
// 16 are kept and older ones, but the one playing, are disposed and remade when asked for again.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using NVorbis;

namespace Microsoft.Xna.Framework.Media
{
	public sealed class MediaSource
	{
		public MediaSourceType MediaSourceType { get; private set; }
		public string Name { get; private set; }
		internal string Folder;

		public static IList<MediaSource> GetAvailableMediaSources()
		{
			List<MediaSource> sources = new List<MediaSource>();
			string music = Environment.GetEnvironmentVariable("AUDIOGAME_MUSIC");
			if (string.IsNullOrEmpty(music))
				music = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Music");
			sources.Add(new MediaSource { MediaSourceType = MediaSourceType.LocalDevice, Name = Environment.MachineName, Folder = music });
			string pc = Environment.GetEnvironmentVariable("AUDIOGAME_PC_MUSIC");
			if (!string.IsNullOrEmpty(pc))
				sources.Add(new MediaSource { MediaSourceType = MediaSourceType.WindowsMediaConnect, Name = Path.GetFileName(Path.GetFullPath(pc).TrimEnd('/')), Folder = pc });
			return sources;
		}
	}

	public sealed class MediaLibrary
	{
		private AlbumCollection albums;

		public MediaLibrary(MediaSource mediaSource)
		{
			MediaSource = mediaSource;
		}

		public MediaSource MediaSource { get; private set; }

		public AlbumCollection Albums
		{
			get
			{
				if (albums == null)
					albums = new AlbumCollection(Scan(MediaSource.Folder));
				return albums;
			}
		}

		private static List<Album> Scan(string folder)
		{
			List<Album> list = new List<Album>();
			if (!Directory.Exists(folder))
				return list;
			string root = Path.GetFullPath(folder).TrimEnd('/');
			Dictionary<string, Album> byKey = new Dictionary<string, Album>();
			EnumerationOptions options = new EnumerationOptions { RecurseSubdirectories = true, MatchCasing = MatchCasing.CaseInsensitive };
			foreach (string path in Directory.EnumerateFiles(root, "*.ogg", options))
			{
				string title, albumName, artist, track;
				try
				{
					using (VorbisReader reader = new VorbisReader(path))
					{
						title = reader.Tags.Title;
						albumName = reader.Tags.Album;
						artist = reader.Tags.Artist;
						track = reader.Tags.TrackNumber;
					}
				}
				catch (Exception)
				{
					continue;
				}
				string dir = Path.GetDirectoryName(path);
				string parent = Path.GetDirectoryName(dir) ?? "";
				if (string.IsNullOrEmpty(title))
					title = Path.GetFileNameWithoutExtension(path);
				if (string.IsNullOrEmpty(albumName))
					albumName = Path.GetFileName(dir);
				if (string.IsNullOrEmpty(artist))
					artist = parent.Length > root.Length ? Path.GetFileName(parent) : "Unknown Artist";
				int number;
				if (!int.TryParse(new string((track ?? "").TakeWhile(char.IsDigit).ToArray()), out number))
					number = int.MaxValue;

				Album album;
				if (!byKey.TryGetValue(dir + "\n" + albumName, out album))
				{
					album = new Album { Name = albumName, Artist = new Artist { Name = artist }, Songs = new SongCollection() };
					byKey.Add(dir + "\n" + albumName, album);
					list.Add(album);
				}
				else if (album.Artist.Name != artist)
					album.Artist.Name = "Various Artists";
				album.Songs.files.Add(new SongFile { Title = title, Path = path, Track = number });
			}
			foreach (Album album in list)
				album.Songs.files.Sort((a, b) => a.Track != b.Track ? a.Track.CompareTo(b.Track) : string.CompareOrdinal(a.Path, b.Path));
			list.Sort((a, b) => string.Compare(a.Name + "\n" + a.Artist.Name, b.Name + "\n" + b.Artist.Name, StringComparison.OrdinalIgnoreCase));
			return list;
		}
	}

	public sealed class AlbumCollection : ReadOnlyCollection<Album>
	{
		internal AlbumCollection(IList<Album> albums) : base(albums)
		{
		}
	}

	public sealed class Album
	{
		public string Name { get; internal set; }
		public Artist Artist { get; internal set; }
		public SongCollection Songs { get; internal set; }
	}

	public sealed class Artist
	{
		public string Name { get; internal set; }
	}

	public sealed class SongCollection
	{
		internal List<SongFile> files = new List<SongFile>();

		public int Count
		{
			get { return files.Count; }
		}

		public Song this[int index]
		{
			get { return SongFile.Get(files[index].Title, files[index].Path); }
		}
	}

	internal sealed class SongFile
	{
		public string Title;
		public string Path;
		public int Track;

		private const int MaxLive = 16;
		private static Dictionary<string, Song> live = new Dictionary<string, Song>();
		// The file each library song was made from, for the visualization data.
		internal static Dictionary<Song, string> Paths = new Dictionary<Song, string>(ReferenceEqualityComparer.Instance);

		internal static Song Get(string title, string path)
		{
			Song song;
			if (live.TryGetValue(path, out song) && !song.IsDisposed)
				return song;
			if (live.Count >= MaxLive)
			{
				foreach (string key in new List<string>(live.Keys))
				{
					Song old = live[key];
					if (!ReferenceEquals(old, MediaPlayer.Queue.ActiveSong))
					{
						old.Dispose();
						live.Remove(key);
						Paths.Remove(old);
					}
				}
			}
			song = Song.FromUri(title, new Uri(path));
			live[path] = song;
			Paths[song] = path;
			return song;
		}
	}
}

using System.Diagnostics;
using System.IO;

namespace AudioGame.Tests
{
	/// <summary>
	/// Tagged Ogg Vorbis albums for the music folders, made with sox: each track is loud noise
	/// for half its length, then a quiet tone.
	/// </summary>
	public static class Music
	{
		public static void MakeAlbum(string folder, string album, string artist, int tracks, int seconds = 4)
		{
			Directory.CreateDirectory(folder);
			for (int n = 1; n <= tracks; n++)
			{
				string file = Path.Combine(folder, "t" + n + ".ogg");
				string half = (seconds / 2.0).ToString(System.Globalization.CultureInfo.InvariantCulture);
				Process sox = Process.Start("sox", new[]
				{
					"-V1", "-n", "-r", "44100", "-c", "2",
					"--comment", "TITLE=Track " + n, "--add-comment", "ALBUM=" + album,
					"--add-comment", "ARTIST=" + artist, "--add-comment", "TRACKNUMBER=" + n,
					file, "synth", half, "whitenoise", "vol", "0.8", ":", "synth", half, "sine", "440", "vol", "0.01",
				});
				sox.WaitForExit();
			}
		}
	}
}

// Replacement for XNA 3.1's VisualizationData and MediaPlayer.GetVisualizationData, which MonoGame
// lacks. The data is worked out from the .ogg of the song MediaPlayer is playing, at the position
// being heard: a library song's own file, or Content/Music/<song name>.ogg for a song loaded
// through the content manager. Samples holds 256 samples of the waveform (-1..1, channels mixed) and
// Frequencies the spectrum of 1024 samples in 256 bands from 20 Hz to 20 kHz, log-spaced, each
// the band's peak level over a 60 dB range (0..1; a full-scale sine gives 1). Silence, a paused or
// stopped player, a song's last 1024 samples and a song without its file give zeros.
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using NVorbis;

namespace Microsoft.Xna.Framework.Media
{
	public class VisualizationData
	{
		internal float[] frequencies = new float[256];
		internal float[] samples = new float[256];

		public VisualizationData()
		{
			Frequencies = new ReadOnlyCollection<float>(frequencies);
			Samples = new ReadOnlyCollection<float>(samples);
		}

		public ReadOnlyCollection<float> Frequencies { get; private set; }
		public ReadOnlyCollection<float> Samples { get; private set; }
	}

	public static class MediaPlayerVisualization
	{
		private const int N = 1024;
		private static string path;
		private static VorbisReader reader;
		private static float[] pcm = new float[N * 2];
		private static float[] re = new float[N];
		private static float[] im = new float[N];
		private static Song clockSong;
		private static Stopwatch clock = new Stopwatch();
		private static double clockOffset;
		private static double lastDecoded;

		extension(MediaPlayer)
		{
			public static void GetVisualizationData(VisualizationData visualizationData)
			{
				Array.Clear(visualizationData.frequencies);
				Array.Clear(visualizationData.samples);
				Song song = MediaPlayer.Queue.ActiveSong;
				if (song == null || MediaPlayer.State != MediaState.Playing)
				{
					clock.Stop();
					return;
				}
				clock.Start();

				string file;
				if (!SongFile.Paths.TryGetValue(song, out file))
					file = Path.Combine(AppContext.BaseDirectory, "Content", "Music", song.Name + ".ogg");
				if (file != path)
				{
					if (reader != null)
						reader.Dispose();
					reader = null;
					path = file;
					try
					{
						reader = new VorbisReader(file);
					}
					catch (Exception)
					{
						return;
					}
				}
				if (reader == null)
					return;

				// MonoGame's PlayPosition is where its decoder is, which streams three buffers of 44100
				// samples ahead of what is heard. The heard position is a clock from the song's start,
				// kept within that lag behind PlayPosition.
				int channels = reader.Channels;
				double decoded = MediaPlayer.PlayPosition.TotalSeconds;
				if (!ReferenceEquals(song, clockSong) || decoded < lastDecoded)
				{
					clockSong = song;
					clockOffset = 0;
					clock.Restart();
				}
				lastDecoded = decoded;
				double heard = clock.Elapsed.TotalSeconds + clockOffset;
				double lag = 3 * 44100.0 / (reader.SampleRate * channels);
				double kept = Math.Clamp(heard, decoded - lag, decoded);
				clockOffset += kept - heard;
				long at = (long)(kept * reader.SampleRate);
				// NVorbis 0.10.4 can spin for ever in a seek and read near the end once a read has met
				// the end of the stream, so no read reaches it: the last N samples give zeros.
				if (at + N >= reader.TotalSamples)
					return;
				if (pcm.Length < N * channels)
					pcm = new float[N * channels];
				reader.SamplePosition = at;
				int read = reader.ReadSamples(pcm, 0, N * channels) / channels;

				for (int i = 0; i < N; i++)
				{
					float v = 0;
					for (int c = 0; i < read && c < channels; c++)
						v += pcm[i * channels + c];
					v /= channels;
					if (i < 256)
						visualizationData.samples[i] = Math.Clamp(v, -1, 1);
					re[i] = v * (0.5f - 0.5f * MathF.Cos(2 * MathF.PI * i / (N - 1)));
					im[i] = 0;
				}
				Fft(re, im);

				float binHz = (float)reader.SampleRate / N;
				for (int b = 0; b < 256; b++)
				{
					int lo = Math.Max(1, (int)(20 * Math.Pow(1000, b / 256.0) / binHz));
					int hi = Math.Min(N / 2 - 1, Math.Max(lo, (int)(20 * Math.Pow(1000, (b + 1) / 256.0) / binHz)));
					float peak = 0;
					for (int k = lo; k <= hi; k++)
						peak = Math.Max(peak, re[k] * re[k] + im[k] * im[k]);
					float level = MathF.Sqrt(peak) * 4 / N;
					visualizationData.frequencies[b] = Math.Clamp(1 + 20 * MathF.Log10(level) / 60, 0, 1);
				}
			}
		}

		// In-place radix-2 FFT; the length must be a power of two.
		private static void Fft(float[] re, float[] im)
		{
			int n = re.Length;
			for (int i = 1, j = 0; i < n; i++)
			{
				int bit = n >> 1;
				for (; (j & bit) != 0; bit >>= 1)
					j ^= bit;
				j ^= bit;
				if (i < j)
				{
					(re[i], re[j]) = (re[j], re[i]);
					(im[i], im[j]) = (im[j], im[i]);
				}
			}
			for (int len = 2; len <= n; len <<= 1)
			{
				for (int i = 0; i < n; i += len)
				{
					for (int k = 0; k < len / 2; k++)
					{
						float wr = MathF.Cos(-2 * MathF.PI * k / len);
						float wi = MathF.Sin(-2 * MathF.PI * k / len);
						int a = i + k, b = i + k + len / 2;
						float xr = re[b] * wr - im[b] * wi;
						float xi = re[b] * wi + im[b] * wr;
						re[b] = re[a] - xr;
						im[b] = im[a] - xi;
						re[a] += xr;
						im[a] += xi;
					}
				}
			}
		}
	}
}

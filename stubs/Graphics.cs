// Replacement for the XNA 3.1 graphics members that MonoGame lacks: SpriteBlendMode and
// SaveStateMode with the three-argument SpriteBatch.Begin, ResolveTexture2D with
// GraphicsDevice.ResolveBackBuffer, and DisplayMode.RefreshRate (read from SDL, the library
// MonoGame's DesktopGL runs on).
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
	public enum SpriteBlendMode { None, AlphaBlend, Additive }

	public enum SaveStateMode { None, SaveState }

	/// <summary>
	/// A texture that GraphicsDevice.ResolveBackBuffer copies the back buffer into.
	/// </summary>
	public class ResolveTexture2D : Texture2D
	{
		internal Color[] pixels;

		public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
			: base(graphicsDevice, width, height, numberLevels > 1, format)
		{
			pixels = new Color[width * height];
		}
	}

	public static class XnaGraphicsExtensions
	{
		[StructLayout(LayoutKind.Sequential)]
		private struct SDL_DisplayMode { public uint format; public int w; public int h; public int refresh_rate; public IntPtr driverdata; }

		[DllImport("libSDL2-2.0.so.0")]
		private static extern int SDL_GetDesktopDisplayMode(int displayIndex, out SDL_DisplayMode mode);

		extension(SpriteBatch spriteBatch)
		{
			/// <summary>
			/// XNA 3.1's AlphaBlend was non-premultiplied source-alpha blending, Additive added
			/// source-alpha weighted colour, and None wrote the source as it is.
			/// </summary>
			public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
			{
				BlendState blend = blendMode == SpriteBlendMode.AlphaBlend ? BlendState.NonPremultiplied
					: blendMode == SpriteBlendMode.Additive ? BlendState.Additive : BlendState.Opaque;
				spriteBatch.Begin(sortMode, blend);
			}
		}

		extension(GraphicsDevice graphicsDevice)
		{
			public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
			{
				graphicsDevice.GetBackBufferData(resolveTarget.pixels);
				resolveTarget.SetData(resolveTarget.pixels);
			}
		}

		extension(DisplayMode displayMode)
		{
			/// <summary>
			/// The desktop's refresh rate in Hz, or 60 where the display does not report one.
			/// </summary>
			public int RefreshRate
			{
				get
				{
					SDL_DisplayMode mode;
					if (SDL_GetDesktopDisplayMode(0, out mode) != 0 || mode.refresh_rate <= 0)
					{
						return 60;
					}
					return mode.refresh_rate;
				}
			}
		}
	}
}

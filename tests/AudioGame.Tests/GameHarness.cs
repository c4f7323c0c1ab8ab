// Runs one Game1 in this process, as Program.Main does, with virtual pads from the controller
// stand-in, and a test script on its own thread in lockstep with the game's updates: the game
// waits while the script acts, and the script waits while the game runs a frame.
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AudioGame;
using PadRunner;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace AudioGame.Tests
{
	public class GameHarness : GameComponent
	{
		public readonly Game1 game;
		public readonly VirtualPad[] pads;
		readonly Action<GameHarness> script;
		readonly SemaphoreSlim toScript = new SemaphoreSlim(0), toGame = new SemaphoreSlim(0);
		Exception failure;
		volatile bool done;
		int framesDone;

		GameHarness(Game1 game, int numPads, Action<GameHarness> script) : base(game)
		{
			this.game = game;
			this.script = script;
			pads = new VirtualPad[numPads];
			for (int i = 0; i < numPads; i++)
				pads[i] = new VirtualPad();
		}

		/// <summary>
		/// A new folder for a setting that the stand-ins read.
		/// </summary>
		public static string TempFolder()
		{
			string path = Path.Combine(Path.GetTempPath(), "audiogame-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// Starts the game with an empty music folder and a new save folder unless the caller set
		/// them, plays the script, and rethrows what it threw once the game has closed.
		/// </summary>
		public static void Run(Action<GameHarness> script, int numPads = 1, string music = null, string pcMusic = null, string save = null)
		{
			Environment.SetEnvironmentVariable("AUDIOGAME_MUSIC", music ?? TempFolder());
			Environment.SetEnvironmentVariable("AUDIOGAME_PC_MUSIC", pcMusic);
			Environment.SetEnvironmentVariable("AUDIOGAME_SAVE", save ?? TempFolder());
			Directory.SetCurrentDirectory(AppContext.BaseDirectory);

			// Mesa crashes when SDL makes a second GL context after the first game closed, unless
			// it goes through EGL and the GL libraries stay loaded in between.
			foreach (string library in new[] { "libEGL.so.1", "libGL.so.1", "libGLdispatch.so.0" })
				System.Runtime.InteropServices.NativeLibrary.Load(library);
			SDL_SetHint("SDL_VIDEO_X11_FORCE_EGL", "1");
			GameHarness harness;
			using (Game1 game = new Game1())
			{
				// Xvfb's GLX offers no multisampled visual, so the device is made without one.
				game.graphics.PreferMultiSampling = false;
				harness = new GameHarness(game, numPads, script);
				game.Components.Add(harness);
				game.Run();
			}
			if (harness.failure != null)
				ExceptionDispatchInfo.Capture(harness.failure).Throw();
		}

		[System.Runtime.InteropServices.DllImport("libSDL2-2.0.so.0")]
		static extern bool SDL_SetHint(string name, string value);

		public override void Initialize()
		{
			foreach (VirtualPad pad in pads)
				pad.Attach();
			VirtualPad.Flush();
			// Many fixed steps a drawn frame: play time runs ahead of the clock.
			Game.TargetElapsedTime = TimeSpan.FromMilliseconds(2);

			Thread thread = new Thread(() =>
			{
				toScript.Wait();
				try { script(this); }
				catch (Exception e) { failure = e; }
				done = true;
				toGame.Release();
			});
			thread.IsBackground = true;
			thread.Start();
			base.Initialize();
		}

		public override void Update(GameTime gameTime)
		{
			if (done)
			{
				// The pads go while the game still reads SDL's events, so that MonoGame lets go
				// of them before the next game starts.
				if (pads[0].Attached)
				{
					foreach (VirtualPad pad in pads)
						pad.Detach();
					VirtualPad.Flush();
				}
				else if (++framesDone > 5)
				{
					Game.Exit();
				}
				return;
			}
			toScript.Release();
			toGame.Wait();
		}

		public void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				toGame.Release();
				toScript.Wait();
			}
		}

		public void WaitFor(Func<bool> condition, string what, int maxFrames = 5000)
		{
			for (int i = 0; !condition(); i++)
			{
				if (i == maxFrames)
					throw new TimeoutException("no " + what + " after " + maxFrames + " frames, in " + game.gameMode);
				Frames(1);
			}
		}

		/// <summary>
		/// Waits for the screen, for the transition into it to end, and for the half second in
		/// which screens take no press.
		/// </summary>
		public void WaitForMode(EgameMode mode, int maxFrames = 5000)
		{
			WaitFor(() => game.gameMode == mode && !game.transitionUI.isTransitionActive(), mode.ToString(), maxFrames);
			Frames(40);
		}

		public void Press(Buttons button, bool down, int pad = 0)
		{
			pads[pad].Button(Array.IndexOf(ButtonOrder, button), down);
			VirtualPad.Flush();
		}

		/// <summary>
		/// Press and release, a few frames each, as a player does.
		/// </summary>
		public void Tap(Buttons button, int pad = 0)
		{
			Press(button, true, pad);
			Frames(4);
			Press(button, false, pad);
			Frames(4);
		}

		/// <summary>
		/// Start on the splash, and again on the press start screen.
		/// </summary>
		public void PressStart()
		{
			WaitForMode(EgameMode.MivaVex);
			// The splash reads no input for its first second.
			Frames(30);
			Tap(Buttons.Start);
			WaitForMode(EgameMode.PressStart);
			Tap(Buttons.Start);
		}

		/// <summary>
		/// From the splash through the press start screen and the library scan to the main menu.
		/// </summary>
		public void StartToMainMenu()
		{
			PressStart();
			WaitForMode(EgameMode.MainMenu, 20000);
		}

		/// <summary>
		/// From the main menu into play: Play, the album (the first unless named), its first
		/// track, Normal.
		/// </summary>
		public void MainMenuToPlay(int album = 0)
		{
			Tap(Buttons.DPadDown);
			Tap(Buttons.A);
			WaitForMode(EgameMode.SelectMusic);
			for (int i = 0; i < album; i++)
				Tap(Buttons.DPadDown);
			Tap(Buttons.A);
			WaitFor(() => game.music.getLocalNumTracks() > 0, "track list");
			Tap(Buttons.A);
			WaitForMode(EgameMode.Difficulty);
			Tap(Buttons.A);
			WaitForMode(EgameMode.Playing);
		}

		/// <summary>
		/// From the game over screen to the rank screen: A, and one more for the album's page when
		/// it shows.
		/// </summary>
		public void GameOverToRank()
		{
			Tap(Buttons.A);
			if (game.gameMode == EgameMode.GameOver)
				Tap(Buttons.A);
			WaitForMode(EgameMode.Rank);
		}

		// The virtual pad's buttons, in SDL's order
		static readonly Buttons[] ButtonOrder =
		{
			Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
			Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
			Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight,
		};
	}
}

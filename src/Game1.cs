/*
 * Runs the game's frame loop on the XNA Game class. The constructor builds every manager and UI
 * screen, and LoadContent loads the shared content. Each frame, Update reads two gamepads and
 * advances the managers and the screen for the current EgameMode, and Draw paints that screen.
 * Mode changes go through setGameMode, which hands most of them to transitionUI;
 * midTransitionSetGameMode does the actual switch and opens the new screen. Draw derives a
 * music-driven glow strength that spriteDraw reads. spriteDraw, drawString and sysSpriteDraw write
 * into the shared spriteBatch without calling Begin, so they only work while Draw or drawWaiting
 * has a batch open.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace AudioGame
{
    public class Game1 : Microsoft.Xna.Framework.Game
	{
		/// <summary>
		/// Sizes the song array; LoadContent fills exactly this many slots, so the two must change
		/// together.
		/// </summary>
		public const int numDefaultSongs = 10;
		public const int width = 1280;
		public const int height = 720;
		/// <summary>
		/// Besides its name, Draw uses this value as the alpha cap of 100 for blur halos during
		/// play.
		/// </summary>
		public const int wrapBoarder = 100;
		/// <summary>
		/// drawString multiplies every caller's scale by this, so a scale of 1.0 draws text at 0.45
		/// of the font's size.
		/// </summary>
		public const float fontScale = 0.45f;
		
		public GraphicsDeviceManager graphics;
		public SpriteBatch spriteBatch;
		public SpriteBatch waitSpriteBatch;
		public SpriteFont font;
		public float screenScaleX = 1;
		public float screenScaleY = 1;
		
		/// <summary>
		/// Only slot 0 is assigned in the constructor. Slot 1 holds the enum's default value,
		/// PlayerIndex.One, so both pad reads in Update use that controller until the slot is
		/// changed.
		/// </summary>
		public PlayerIndex[] playerIndex = new PlayerIndex[2];
		public GamePadState[] padState = new GamePadState[2];
		/// <summary>
		/// Holds the previous frame's pad state. Update treats a button as pressed on the frame it
		/// reads Released while this array still reads Pressed.
		/// </summary>
		public GamePadState[] oldPadState = new GamePadState[2];
		
		public 	Microsoft.Xna.Framework.Media.Song [] song = new Microsoft.Xna.Framework.Media.Song[numDefaultSongs];
		public float masterVolume = 0.8f;
		public float sfxVolume = 0.8f;

		public EgameMode gameMode;
		
		public Texture2D logo;
		public Texture2D logoTitle;
		public Texture2D beatHazard;
		public Texture2D gameplayPowered;

		public Texture2D controller;
		public Texture2D glass;
		public Texture2D mivaVex;
		
		public bool theViz;

		public int realWidth;
		public int realHeight;
		public int safeX;
		public int safeY;

		private ResolveTexture2D blurResolveTexture;
		/// <summary>
		/// Counts down from 1 after doMotionBlur and drives both the fade and the zoom of the ghost
		/// image.
		/// </summary>
		private float		motionBlurTimer;
		private float       motionBlurSpeed;
		private Vector2     motionBlurPos;
		/// <summary>
		/// True only for the first frame after doMotionBlur. That frame captures the back buffer
		/// without drawing a ghost, because nothing has been captured yet.
		/// </summary>
		private bool		motionBlurFirstFrame;

		/// <summary>
		/// The time step managers use this frame: nonPauseFrameTime normally, and 0 while paused,
		/// so anything scaled by it freezes.
		/// </summary>
		public float		frameTimeX;
		/// <summary>
		/// The real frame length in seconds, 0.016 at 60Hz or 0.02 at 50Hz. It keeps running while
		/// paused, so screen shake still decays.
		/// </summary>
		public float		nonPauseFrameTime;
		/// <summary>
		/// Ratio of the 50Hz frame to the 60Hz frame (0.02 / 0.0167 ≈ 1.2), left at 1.0 at 60Hz.
		/// </summary>
		public float		frameComp;
		public bool			isRunningSlowly;
		public bool			playerSignedIn;

		public Random rand = new Random();
		
        // misc stuff
        public Texture2D[] bye = new Texture2D[4]; // goodbye
        
		public Cmusic music;
		public CmissileMgr missileMgr;
		public CeffectMgr effectMgr;
		public CshipMgr shipMgr;
		public CaudioMgr audioMgr;
		public CgameMgr gameMgr;
		public CbackgroundMgr backgroundMgr;
		public CvibeMgr vibeMgr;
		public CHUDMgr HUDMgr;
		public CmultiplierMgr multiplierMgr;
		public CplayerMgr playerMgr;
		public CsaveMgr saveMgr;
		public CwaveBusterMgr waveBusterMgr;
		public CspriteMgr spriteMgr;
		public CspotEffectMgr spotEffectMgr;
		public CcolourMgr colourMgr;
		public CstatsMgr statsMgr;
		public CachievementsMgr achievementMgr;
		public CleaderBoard leaderBoard;
		public CrankMgr rankMgr;
		public CcheatMgr cheatMgr;

		
		public CmusicSelectUI musicSelectUI;
		public CmusicSelectPCUI musicSelectPCUI;
		public CmediaSourceUI mediaSourceUI;
		public CpressStartUI pressStartUI;
		public CpressStartTheVizUI pressStartTheVizUI;
		public CgameOverUI gameOverUI;
		public CmainMenuUI mainMenuUI;
		public CbuttonBarUI buttonBarUI;
		public CpauseMenuUI pauseMenuUI;
		public CtransitionUI transitionUI;
		public CintroUI introUI;
		public CtutorialUI tutorialUI;
		public CalbumClearedUI albumClearedUI;
		public CstatsUI statsUI;
		public CachievementsUI achievementsUI;
		public CerrorUI errorUI;
		public CcreditsUI creditsUI;
		public CconfirmUI confirmUI;
		public CexitUI exitUI;
		public CexitTheVizUI exitTheVizUI;
		public CloadingUI loadingUI;
		public CmivaVexUI mivaVexUI;
		public CleaderBoardsUI leaderBoardsUI;
		public CrankUI rankUI;
		public CpressStartUI2 pressStartUI2;
		public CoptionsUI optionsUI;
		public CdifficultyUI difficultyUI;
		public CxboxTestUI xboxTestUI;

		public bool coopMode;

		private float	waitAng;
		/// <summary>
		/// While true, doWaiting keeps looping; clearing it lets that thread finish and reset
		/// threadAlive.
		/// </summary>
		public bool		keepWaiting;
		public bool		threadAlive;
		/// <summary>
		/// Number of frames still to be drawn as the waiting screen. Draw counts it down by one per
		/// frame.
		/// </summary>
		public int		keepWaitingCount;
		private bool	mainDrawing;

		/// <summary>
		/// After Draw runs, this holds 1 for no glow, falling toward 0 as the music-driven glow
		/// rises.
		/// </summary>
		public float currBoost;
		/// <summary>
		/// Glow multiplier for spriteDraw halos, from 0 (currBoost 1) to 20 (currBoost 0).
		/// </summary>
		public float currBoostScale;

		private Rectangle sprRect = new Rectangle();
		public Texture2D sprSheetTex;

        private Color sprCol = new Color();

		private bool blurActive;
		/// <summary>
		/// Ramps from 0 toward 1 by 0.001 per drawn frame while blur is allowed and caps currBoost.
		/// At 60Hz the glow therefore takes about 1000 frames, roughly 17 seconds, to reach full
		/// strength.
		/// </summary>
		private float blurAmount;
		/// <summary>
		/// Upper bound for a halo's alpha, 100 in play and 80 elsewhere.
		/// </summary>
		private byte currMaxBlur;

        // trial mode
        public bool isTrialMode;

		// screen shake
		private float shakeTime;
		/// <summary>
		/// Pixel offsets added to every draw call while shakeTime is positive. processScreenShake
		/// sets them each Update.
		/// </summary>
		private float shakeOffestX;
		private float shakeOffestY;

		//misc
		public Vector2 vecZero = Vector2.Zero;
		public Vector2 vecTmp = new Vector2();
		private Vector2	sprOrigin = Vector2.Zero;

		/// <summary>
		/// The smoothed glow value carried between frames. Draw lets it fall at once but rise by
		/// only 0.1 per frame.
		/// </summary>
		float ob;

		public Color colWhite = Color.White;
		public Color colBlack = Color.Black;
		public Color colRed = Color.Salmon;
		public Color colGreen = Color.LightGreen;

		public Color colYellow = Color.Yellow;
		public Color colTitle = Color.Yellow;
		public Color colBody = Color.White;

		public Game1()
        {
			graphics = new GraphicsDeviceManager(this);
			Components.Add(new GamerServicesComponent(this));
			
			// Color.Yellow is replaced by RGB 255,195,0 for both title and yellow text colors.
			colTitle.R = 255;
			colTitle.G = 195;
			colTitle.B = 0;
			
			colYellow.R = 255;
			colYellow.G = 195;
			colYellow.B = 0;

			graphics.PreferredBackBufferWidth = width;
			graphics.PreferredBackBufferHeight = height;
            graphics.PreferMultiSampling = true;
            

			// Slot 0 is the primary player; isSignedIntoLive and the sign-out handler compare
			// gamers against this slot.
			playerIndex[0] = PlayerIndex.One;
			
			// 60Hz default until Initialize reads the display's refresh rate.
			nonPauseFrameTime = 0.016f;
			
			Content.RootDirectory = "Content";
			
			music = new Cmusic(this);
			missileMgr = new CmissileMgr(this);
			effectMgr = new CeffectMgr(this);
			shipMgr = new CshipMgr(this);
			audioMgr = new CaudioMgr(this);
			gameMgr = new CgameMgr(this);
			backgroundMgr = new CbackgroundMgr(this);
			vibeMgr = new CvibeMgr(this);
			HUDMgr = new CHUDMgr(this);
			multiplierMgr = new CmultiplierMgr(this);
			playerMgr = new CplayerMgr(this);
			saveMgr = new CsaveMgr(this);
			waveBusterMgr = new CwaveBusterMgr(this);
			spriteMgr = new CspriteMgr(this);
			spotEffectMgr = new CspotEffectMgr(this);
			colourMgr = new CcolourMgr(this);
			statsMgr = new CstatsMgr(this);
			achievementMgr = new CachievementsMgr(this);
			leaderBoard = new CleaderBoard(this);
			rankMgr = new CrankMgr(this);
			cheatMgr = new CcheatMgr(this);
			
			
			musicSelectUI = new CmusicSelectUI(this);
			musicSelectPCUI = new CmusicSelectPCUI(this);
			mediaSourceUI = new CmediaSourceUI(this);
			pressStartUI = new CpressStartUI(this);
			pressStartTheVizUI = new CpressStartTheVizUI(this);
			gameOverUI = new CgameOverUI(this);
			mainMenuUI = new CmainMenuUI(this);
			buttonBarUI = new CbuttonBarUI(this);
			pauseMenuUI = new CpauseMenuUI(this);
			transitionUI = new CtransitionUI(this);
			introUI = new CintroUI(this);
			tutorialUI = new CtutorialUI(this);
			albumClearedUI = new CalbumClearedUI(this);
			statsUI = new CstatsUI(this);
			achievementsUI = new CachievementsUI(this);
			errorUI = new CerrorUI(this);
			creditsUI = new CcreditsUI(this);
			confirmUI = new CconfirmUI(this);
			exitUI = new CexitUI(this);
			exitTheVizUI = new CexitTheVizUI(this);
			loadingUI = new CloadingUI(this);
			mivaVexUI = new CmivaVexUI(this);
			leaderBoardsUI = new CleaderBoardsUI(this);
			rankUI = new CrankUI(this);
			pressStartUI2 = new CpressStartUI2(this);
			optionsUI = new CoptionsUI(this);
			difficultyUI = new CdifficultyUI(this);
			xboxTestUI = new CxboxTestUI(this);

			// setGameMode only starts a transition and never assigns gameMode itself. The direct
			// assignment makes the first frames run in this mode.
			gameMode = EgameMode.MivaVex;
			setGameMode(EgameMode.MivaVex);

			// Title and body text draw partly transparent; drawWaiting copies colTitle and
			// restores alpha 255 for its own text.
			colBody.A = 200;
			colTitle.A = 200;

        }

        protected override void Initialize()
        {
			audioMgr.init();

			// The title-safe margins are kept as left and top offsets. drawString and drawSafeArea
			// mirror them for the right and bottom edges.
			Rectangle safeRect = this.GraphicsDevice.Viewport.TitleSafeArea;

			safeX = safeRect.Left;
			safeY = safeRect.Top;

			// Same size and format as the back buffer, because Draw resolves the whole back buffer
			// into this texture for the motion blur ghost.
			blurResolveTexture = new ResolveTexture2D(
				graphics.GraphicsDevice,
				graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
				graphics.GraphicsDevice.PresentationParameters.BackBufferHeight,
				1, graphics.GraphicsDevice.PresentationParameters.BackBufferFormat);

			// Displays above 55Hz get a fixed step of 166666 ticks (16.67 ms, 60 frames a second).
			// Anything else is treated as 50Hz with 200000 ticks (20 ms), and frameComp scales
			// per-frame movement to make up for the longer frame.
			if (graphics.GraphicsDevice.DisplayMode.RefreshRate > 55)
			{
				TargetElapsedTime = new TimeSpan(166666L);
				nonPauseFrameTime = 0.016f;
				frameComp = 1.0f;
			}
			else //50Hz PAL Screen
			{
				TargetElapsedTime = new TimeSpan(200000L);
				nonPauseFrameTime = 0.02f;
				frameComp = 1.2f;
			}

			// Listens for sign-outs so a removed profile sends the game to the error screen.
			SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(signOutEventHandler);

			base.Initialize();
        }

        private void signOutEventHandler(object sender, SignedOutEventArgs e)
        {
			// Reacts only when the signed-out gamer is the primary player and the game had
			// recorded a sign-in. Other controllers signing out are ignored.
			if (e.Gamer.PlayerIndex == playerIndex[0] && playerSignedIn)
			{
				// Error mode bypasses the transition in setGameMode, so the error screen opens at
				// once; the message pair ends by returning to PressStart.
				errorUI.setErrorMsg(strings.Error_SignIn1, strings.Error_SignIn2, EgameMode.PressStart);
				setGameMode(EgameMode.Error);
			}
        }

        protected override void LoadContent()
        {
			spriteBatch = new SpriteBatch(GraphicsDevice);

			int i = 0;
			// The ten loads fill every slot of song, which is sized by numDefaultSongs; a further
			// load would run past the array.
			song[i++] = Content.Load<Microsoft.Xna.Framework.Media.Song>("Music\\Beat_Energy");
			song[i++] = Content.Load<Microsoft.Xna.Framework.Media.Song>("Music\\Dancing_On_Air");
			song[i++] = Content.Load<Microsoft.Xna.Framework.Media.Song>("Music\\Forward");
			song[i++] = Content.Load<Microsoft.Xna.Framework.Media.Song>("Music\\Get_Up");
			song[i++] = Content.Load<Microsoft.Xna.Framework.Media.Song>("Music\\Kickin_It");
			song[i++] = Content.Load<Microsoft.Xna.Framework.Media.Song>("Music\\Let_Go");
			song[i++] = Content.Load<Microsoft.Xna.Framework.Media.Song>("Music\\Piano_Power");
			song[i++] = Content.Load<Microsoft.Xna.Framework.Media.Song>("Music\\Rave_Nation");
			song[i++] = Content.Load<Microsoft.Xna.Framework.Media.Song>("Music\\Rave_Wave");
			song[i++] = Content.Load<Microsoft.Xna.Framework.Media.Song>("Music\\Rhythm_Power");
			
            font = Content.Load<SpriteFont>("impact");
			// Characters missing from the font draw as a space instead of making SpriteFont throw.
			font.DefaultCharacter = ' ';
			
			logo = Content.Load<Texture2D>("logo");
			beatHazard = Content.Load<Texture2D>("TheVizLogo");
			gameplayPowered = Content.Load<Texture2D>("LogoGameplayPowered");
			controller = Content.Load<Texture2D>("controller");
			glass = Content.Load<Texture2D>("glass");
			mivaVex = Content.Load<Texture2D>("mivaVex");
			
			bye[0] = Content.Load<Texture2D>("Bye1");
			bye[1] = Content.Load<Texture2D>("Bye2");
			bye[2] = Content.Load<Texture2D>("Bye3");
			bye[3] = Content.Load<Texture2D>("Bye4");
			
			spriteMgr.loadContent(Content);
			missileMgr.loadContent(Content);
			shipMgr.loadContent(Content);
			effectMgr.loadContent(Content);
			backgroundMgr.loadContent(Content);
			multiplierMgr.loadContent(Content);
			buttonBarUI.loadContent(Content);
			rankMgr.loadRankTextures(Content);
			
			// Cached only after spriteMgr.loadContent has run; spriteDraw and drawSafeArea draw
			// sheet sprites from this texture.
			sprSheetTex = spriteMgr.getTexture();
			
			MediaPlayer.Volume = masterVolume;
			audioMgr.setSFXVolume(sfxVolume);
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
			// figure out if running at 60 or low frame rate
			isRunningSlowly = gameTime.IsRunningSlowly;

			frameTimeX = nonPauseFrameTime;

			// stop frame(s) when paused
			if (gameMode == EgameMode.Paused)
			{
				// Zeroing the step freezes managers that scale by frameTimeX, while the pause menu
				// itself still runs below.
				frameTimeX = 0;
			}

			// for shaking the screen
			processScreenShake();

			// If the storage device disappears during play, saving is switched off and a message
			// is shown, and the check stops firing once the device is cleared.
			if (playerSignedIn && saveMgr.device != null && saveMgr.device.IsConnected == false)
			{
				saveMgr.clearStorageDevice();
				spotEffectMgr.doError("Memory Card Removed - Saving is Now Disabled");
			}

			// When the game loses control of MediaPlayer, it switches to XboxTest mode and skips
			// the rest of the frame, including base.Update. The transition check stops this from
			// restarting a transition every frame.
			if (Microsoft.Xna.Framework.Media.MediaPlayer.GameHasControl == false && transitionUI.isTransitionActive() == false && gameMode != EgameMode.XboxTest)
			{
				setGameMode(EgameMode.XboxTest);
				return;
			}

			{
				// Pads are not read during transitions. The first read afterwards compares against
				// the last state taken before the transition, so a button released during it can
				// register as a fresh press.
				if (transitionUI.isTransitionActive() == false)
				{
					oldPadState[0] = padState[0];
					padState[0] = GamePad.GetState(playerIndex[0], GamePadDeadZone.None);

					oldPadState[1] = padState[1];
					padState[1] = GamePad.GetState(playerIndex[1], GamePadDeadZone.None);
				}

				if (gameMode == EgameMode.Playing)
				{
					if (Guide.IsVisible)
					{
						// open the pause screen
						setGameMode(EgameMode.Paused);
					}
				}

				// Joystick has been unplugged
				if (gameMode == EgameMode.Playing && !padState[0].IsConnected)
				{
					setGameMode(EgameMode.Paused);
				}

			}

			transitionUI.process();

			// During a transition only the audio-visual managers run; menus, gameplay and
			// input-driven managers stay frozen.
			if (transitionUI.isTransitionActive())
			{
				music.process();
				effectMgr.process();
				spotEffectMgr.process();
				vibeMgr.process();
				colourMgr.process();
			}
			else
			{
				{
					buttonBarUI.process();
					audioMgr.process();
					backgroundMgr.process();
					music.process();
					effectMgr.process();
					spotEffectMgr.process();
					vibeMgr.process();
					colourMgr.process();
					achievementMgr.process();

					cheatMgr.process();

				}

				// Exactly one screen's process runs per frame, chosen by gameMode. The press start
				// screens also run missileMgr so their background action keeps moving.
				switch (gameMode)
				{
					case EgameMode.PressStart: { pressStartUI.process(); missileMgr.process(); break; }
					case EgameMode.PressStartTheViz: { pressStartTheVizUI.process(); missileMgr.process(); break; }
					case EgameMode.MainMenu: { mainMenuUI.process(); break; }
					case EgameMode.SelectMusic: { musicSelectUI.process(); break; }
					case EgameMode.SelectMusicPC: { musicSelectPCUI.process(); break; }
					case EgameMode.SelectMediaSource: { mediaSourceUI.process(); break; }
					case EgameMode.Playing:
						{

							HUDMgr.process();
							multiplierMgr.process();
							gameMgr.process();
							missileMgr.process();
							shipMgr.process();
							waveBusterMgr.process();

							// Counted only in Playing, so pause and menu time are left out of time
							// played.
							statsMgr.incTimePlayedByFrameRate();

							// Both Back and Start pause on release, not on press.
							if (padState[0].Buttons.Back == ButtonState.Released && oldPadState[0].Buttons.Back == ButtonState.Pressed)
							{
								setGameMode(EgameMode.Paused);
							}

							if (padState[0].Buttons.Start == ButtonState.Released && oldPadState[0].Buttons.Start == ButtonState.Pressed)
							{
								setGameMode(EgameMode.Paused);
							}

							break;
						}
					case EgameMode.GameOver: { gameOverUI.process(); break; }
					case EgameMode.Paused: { pauseMenuUI.process(); break; }
					case EgameMode.Intro: { introUI.process(); break; }
					case EgameMode.Tutorial: { tutorialUI.process(); break; }
					case EgameMode.AlbumCleared: { albumClearedUI.process(); break; }
					case EgameMode.Stats: { statsUI.process(); break; }
					case EgameMode.Achievements: { achievementsUI.process(); break; }
					case EgameMode.Error: { errorUI.process(); break; }
					case EgameMode.Credits: { creditsUI.process(); break; }
					case EgameMode.Confirm: { confirmUI.process(); break; }
					case EgameMode.Exit: { exitUI.process(); break; }
					case EgameMode.ExitTheViz: { exitTheVizUI.process(); break; }
					case EgameMode.Loading: { loadingUI.process(); break; }
					case EgameMode.MivaVex: { mivaVexUI.process(); break; }
					case EgameMode.LeaderBoards: { leaderBoardsUI.process(); break; }
					case EgameMode.Rank: { rankUI.process(); break; }
					case EgameMode.PressStart2: { pressStartUI2.process(); break; }
					case EgameMode.Options: { optionsUI.process(); break; }
					case EgameMode.Difficulty: { difficultyUI.process(); break; }
					case EgameMode.XboxTest: { xboxTestUI.process(); break; }
				}
			}

			base.Update(gameTime);
        }

		/// <summary>
		/// Waits on its own thread until keepWaiting is cleared. MonoGame's device takes calls only
		/// from the game's own thread, so it draws nothing: Draw shows the waiting screen in the
		/// keepWaitingCount frames. On exit it clears threadAlive, which lets Draw resume.
		/// </summary>
		public void doWaiting()
		{
			// Sleeps 1 ms per check so the loop does not spin a core while waiting.
			while (keepWaiting)
			{
				System.Threading.Thread.Sleep(1);
			}
			threadAlive = false;
		}

		public void drawWaiting()
		{
			Vector2 pos = Vector2.Zero;

			try
			{
				spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
			}
			catch (Exception)
			{
				return;
			}

			backgroundMgr.process();
			backgroundMgr.draw();

			pos.X = (width / 2) - 100;
			pos.Y = (height / 2) + 100;
			// The marker sweeps right 5 pixels per call across 200 pixels and then jumps back. It
			// runs in 40 frames per pass, starting 100 pixels left of centre.
			pos.X += waitAng % 200;
			spriteDraw(spriteMgr.getTexture(), pos, Color.White, 0, 20, false, false, 0, Esprite.whitePixel);
			waitAng += 5;

			Color col = colTitle;
			col.A = 255;

			pos.X = width / 2;
			pos.Y = height / 2;

			if (music.PCMode)
			{
				if (musicSelectPCUI.deepScan)
				{
					// Shows a 1-based position, so the first of 12 albums reads (1/12).
					string dots = "RETRIEVING ALBUM DATA FROM PC (" + (musicSelectPCUI.albumMenu.getSelectIdx() + 1) + "/" + musicSelectPCUI.albumMenu.getNumItems() + ")";
					drawString(dots, pos, 0, col, 1.0f, true, true, true, false);

					pos.Y += 40;
					drawString("THIS MAY TAKE SOME TIME", pos, 0, col, 0.6f, true, true, true, false);

					pos.Y += 40;
					drawString("HOLD 'A' TO STOP SCAN", pos, 0, col, 0.6f, true, true, true, false);
				}
				else
				{
					drawString("RETRIEVING DATA FROM PC", pos, 0, col, 1.0f, true, true, true, false);

					pos.Y += 40;
					drawString("THIS MAY TAKE A FEW SECONDS", pos, 0, col, 0.6f, true, true, true, false);
				}
				
			}
			else
			{
				drawString("UPDATING", pos, 0, col, 1.0f, true, true, true, false);
			}

			spriteBatch.End();
		}

		protected override void Draw(GameTime gameTime)
		{
			if (threadAlive == true)
			{
				// While the waiting thread runs, Draw paints nothing and only lets the base class
				// finish the frame.
				base.Draw(gameTime);
				return;
			}

			// Marks the device in use until the end of this method. Every early return below must
			// clear it again.
			mainDrawing = true;

			if (gameMode == EgameMode.Playing)
			{
				// Halos may reach alpha 100 in play but only 80 on menus.
				currMaxBlur = wrapBoarder;
			}
			else
			{
				currMaxBlur = 80;
			}

			// The glow starts from the music's power change over the range 0 to 50. It is lowered
			// by 0.3 and raised by 0.06 for each volume pickup on screen, and difficulty then adds
			// −0.15 (Easy), +0.1 (Hard) or +0.12 (Insane).
			currBoost = music.getFreqPowerExpDelta(0, 50);

			// keep the group at a sensible level
			currBoost -= 0.3f;

			// more objects on screen the stronger the blur, but dont overdo it
			currBoost += (multiplierMgr.getNumVolPickups()) * 0.06f;

			if (gameMode == EgameMode.Playing)
			{
				if (gameMgr.gameDifficulty == Edifficulty.Easy) // easy mode
				{
					currBoost -= 0.15f;
				}
				
				if (gameMgr.gameDifficulty == Edifficulty.Hard)
				{
					currBoost += 0.1f;
				}
				
				if (gameMgr.gameDifficulty == Edifficulty.Insane) // crazy difficulty
				{
					currBoost += 0.12f;
				}

				
			}

			// With no volume pickups there is no glow at all, whatever the music does.
			if (multiplierMgr.getNumVolPickups() == 0)
			{
				currBoost = 0;
			}

			currBoost = System.Math.Max(currBoost, 0);
			currBoost = System.Math.Min(currBoost, blurAmount);

			// The boost is inverted so 1 means no glow. The smoothing below lets a stronger glow
			// (lower value) take effect at once, but a weaker one only comes back by 0.1 per
			// frame.
			currBoost = 1 - currBoost;

			// double check smoothing of background pics
			if (currBoost < ob)
			{
				ob = currBoost;
			}
			else
			{
				ob += 0.1f;
				if (ob > 1)
				{
					ob = 1;
				}
				currBoost = ob;
			}

			// Example: a power change of 0.8 with 3 pickups on Hard gives 0.8−0.3+0.18+0.1 = 0.78,
			// kept if blurAmount is 1. Inverted it is 0.22, which ob takes at once, giving a scale
			// of 0.78×20 = 15.6. If the next frame has no glow, ob only rises to 0.32, giving a
			// scale of 13.6.
			currBoostScale = (1 - currBoost) * 20;

			// update blur
			blurActive = true;
			// No glow in the first two waves of play or during transitions; turning it off also
			// resets the ramp, so it must build up again.
			if (gameMode == EgameMode.Playing)
			{
				if (gameMgr.waveNum < 2)
				{
					blurActive = false;
				}
			}

			if (transitionUI.isTransitionActive() == true)
			{
				blurActive = false;
			}

			if (blurActive)
			{
				if (blurAmount < 1)
				{
					blurAmount += (0.001f);
				}
			}
			else
			{
				blurAmount = 0;
			}

			graphics.GraphicsDevice.Clear(Color.Black);

			// Frames left while keepWaitingCount is above zero show only the waiting screen.
			if (keepWaitingCount > 0)
			{
				keepWaitingCount--;
				drawWaiting();
				base.Draw(gameTime);
				mainDrawing = false;
				return;
			}

			try
			{
				// If Begin throws, this frame is abandoned and nothing is drawn.
				spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);
			}
			catch (Exception)
			{
                spriteBatch.End();
				base.Draw(gameTime);
				mainDrawing = false;
				return;
			}

			// The batch opens in additive mode. alphaBlend and addative end and restart it, which
			// flushes the deferred sprites, so each call order below is also the layer order on
			// screen.
			switch (gameMode)
			{
				case EgameMode.PressStart:
				{
					backgroundMgr.draw();
					//begin alpha
					alphaBlend();
					effectMgr.draw(false);
					addative();
					missileMgr.draw(false);
					missileMgr.draw(true);
					addative();
					effectMgr.draw(true);
					alphaBlend();
					//end alpha
					pressStartUI.draw();
					break;
				}
				case EgameMode.PressStartTheViz:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					missileMgr.draw(false);
					missileMgr.draw(true);
					addative();
					effectMgr.draw(true);

					pressStartTheVizUI.draw();
					break;
				}
				case EgameMode.MainMenu:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					mainMenuUI.draw();
					break;
				}
				case EgameMode.SelectMusic:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);
					alphaBlend();

					musicSelectUI.draw();
					break;
				}
				case EgameMode.SelectMusicPC:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);
					alphaBlend();

					musicSelectPCUI.draw();
					break;
				}
				case EgameMode.SelectMediaSource:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);
					alphaBlend();

					mediaSourceUI.draw();
					break;
				}
				case EgameMode.Playing:
				{
					backgroundMgr.draw();
					alphaBlend();
					// Layers in play, bottom to top: background, one shipMgr pass, the first
					// missile pass in additive, the other ship pass, pickups, the second missile
					// pass in additive, effects, blob markers, additive effects, and in co-op the
					// proximity display.
					shipMgr.draw(true);
					addative();
					missileMgr.draw(false);
					alphaBlend();
					shipMgr.draw(false);

					multiplierMgr.draw();
					addative();
					missileMgr.draw(true);
					alphaBlend();
					effectMgr.draw(false);
					missileMgr.drawBlobMarker();
					addative();
					effectMgr.draw(true);
					
					if (coopMode)
					{
						alphaBlend();
						shipMgr.drawProx();
					}
					break;
				}
				case EgameMode.GameOver:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					gameOverUI.draw();
					break;
				}
				case EgameMode.Paused:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					pauseMenuUI.draw();
					break;
				}
				case EgameMode.Intro:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					introUI.draw();
					break;
				}
				case EgameMode.Tutorial:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);
					alphaBlend();

					tutorialUI.draw();
					break;
				}
				case EgameMode.AlbumCleared:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					albumClearedUI.draw();
					break;
				}
				case EgameMode.Stats:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);
					alphaBlend();

					statsUI.draw();
					break;
				}
				case EgameMode.Achievements:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);
					alphaBlend();

					achievementsUI.draw();
					break;
				}
				case EgameMode.Error:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					errorUI.draw();
					break;
				}
				case EgameMode.Credits:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					creditsUI.draw();
					break;
				}
				case EgameMode.Confirm:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					confirmUI.draw();
					break;
				}
				case EgameMode.Exit:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					exitUI.draw();
					break;
				}
				case EgameMode.ExitTheViz:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					exitTheVizUI.draw();
					break;
				}
				case EgameMode.Loading:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					loadingUI.draw();
					break;
				}
				case EgameMode.MivaVex:
				{
					alphaBlend();
					mivaVexUI.draw();
					break;
				}
				case EgameMode.LeaderBoards:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					leaderBoardsUI.draw();
					break;
				}
				case EgameMode.Rank:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);
					alphaBlend();

					rankUI.draw();
					break;
				}
				case EgameMode.PressStart2:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					pressStartUI2.draw();
					break;
				}
				case EgameMode.Options:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					optionsUI.draw();
					break;
				}
				case EgameMode.Difficulty:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					difficultyUI.draw();
					break;
				}
				
				case EgameMode.XboxTest:
				{
					backgroundMgr.draw();
					alphaBlend();
					effectMgr.draw(false);
					addative();
					effectMgr.draw(true);

					xboxTestUI.draw();
					break;
				}

			}

            spriteBatch.End();

			// A second alpha-blended batch draws over the whole scene: HUD, spot effects, button
			// bar and transition.
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
			
			// these never blur
			if (gameMode == EgameMode.Playing)
			{
				HUDMgr.draw();
			}
			
			spotEffectMgr.draw();


			buttonBarUI.draw();

			transitionUI.draw();

			// The ghost is the image captured on the previous frame. It is drawn at alpha
			// 250×timer and zoomed about motionBlurPos by 1 + timer×0.02. With speed 2 at 60Hz the
			// timer drops 0.032 per frame, so the ghost fades over about 31 frames. While paused
			// frameTimeX is 0 and the ghost holds still.
			if (motionBlurTimer > 0)
			{
				if (motionBlurFirstFrame == false)
				{
					motionBlurTimer -= frameTimeX * motionBlurSpeed;

					Color col = colWhite;
					col.A = (byte)(250 * Math.Max(motionBlurTimer, 0));

					// slight zoom effect
					spriteBatch.Draw(blurResolveTexture, motionBlurPos, null, col, 0, motionBlurPos, 1 + (motionBlurTimer * 0.02f), SpriteEffects.None, 0.0f);
				}
			}
			
			spriteBatch.End();

			if (motionBlurTimer > 0)
			{
				motionBlurFirstFrame = false;

				spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);

				// Copies the finished frame, ghost included, into blurResolveTexture for the next
				// frame's ghost. The copy is then drawn back with blending off, so the screen
				// shows exactly the captured image.
				GraphicsDevice.ResolveBackBuffer(blurResolveTexture);

				spriteBatch.Draw(blurResolveTexture, Vector2.Zero, null, colWhite, 0, Vector2.Zero, 1, SpriteEffects.None, 0.0f);
				
				spriteBatch.End();
			}

			base.Draw(gameTime);
			mainDrawing = false;
			
		}

		/// <summary>
		/// Draws a sheet sprite, or tex when esprite is Esprite.numTypes, centred on its origin and
		/// shifted by screen shake. With blur it first draws a halo whose size follows
		/// currBoostScale and whose alpha is cut by boostMod and capped by currMaxBlur. It returns
		/// without drawing for a scale of 0 or less, or for a size under one pixel.
		/// </summary>
		public void spriteDraw(Texture2D tex, Vector2 pos, Color col, float rot, float scale, bool mirror, bool blur, int boostMod, Esprite esprite)
		{
			if (scale <= 0)
			{
				return;
			}

			sprCol = col;

			float boostCol = 1;

			if (shakeTime > 0)
			{
				// shake screen
				pos.X += shakeOffestX;
				pos.Y += shakeOffestY;
			}

			if (blurActive == false)
			{
				blur = false;
			}

			// Example: a sprite of alpha 200 with boostMod 8 gets halo alpha 200/(8/4) = 100,
			// within the play cap of 100. At scale 1 with currBoostScale 15.6 the halo scale would
			// be 15.6, held to 6.
			if (blur)
			{
				// draw the scaled background object
				boostCol = scale * currBoostScale;

				// limit this, but allow more extension for high sde light
				// second limit in active game play
				if (boostCol > 6)
				{
					boostCol = 6;
				}

				float newAlpha = sprCol.A;
				newAlpha /= ((float)boostMod / 4); // introducing new scale values!

				// limit high noise blur
				if (newAlpha > currMaxBlur)
				{
					newAlpha = currMaxBlur;
				}

				sprCol.A = (byte)(newAlpha);
				if (sprCol.A == 0)
				{
					blur = false;
				}
			}

			// Anything under alpha 5 is skipped; when blur ran, sprCol already carries the halo's
			// reduced alpha here.
			if (sprCol.A < 5)
			{
				return;
			}


			// test to see whether this is a sprite or a texture 2d that has come in
			if (esprite != Esprite.numTypes)
			{
				// this sprite sheet sprite is stored in sprRect
				sprRect = spriteMgr.spriteRect[(int)esprite];
				// The sheet path takes its rectangle and origin from spriteMgr by the enum's
				// value. Only the texture path further down uses tex.
				sprOrigin = spriteMgr.spriteOrigin[(int)esprite];

				// skip negative sprites - size test
				if (scale * sprRect.Width < 1)
				{
					return;
				}
				if (scale * sprRect.Height < 1)
				{
					return;
				}

				if (mirror)
				{
					if (blur)
					{
						// The halo always draws sheet entry 1 at its own origin, unrotated by
						// mirroring, whatever sprite is shown on top.
						spriteBatch.Draw(sprSheetTex, pos, spriteMgr.spriteRect[1], sprCol, rot, spriteMgr.spriteOrigin[1], boostCol, SpriteEffects.None, 0.0f);
					}
					spriteBatch.Draw(sprSheetTex, pos, sprRect, col, rot, sprOrigin, scale, SpriteEffects.FlipHorizontally, 0.0f);
				}
				else
				{
					if (blur)
					{
						spriteBatch.Draw(sprSheetTex, pos, spriteMgr.spriteRect[1], sprCol, rot, spriteMgr.spriteOrigin[1], boostCol, SpriteEffects.None, 0.0f);

						// draw white core
						if (boostCol > 2.2f && sprCol.A > 50)
						{
							// Strong halos (scale over 2.2, alpha over 50) add a horizontal bar
							// from the white pixel: stretched to 0.6 of the halo scale in X and
							// kept at scale 1 in Y.
							Vector2 boostCol2 = Vector2.Zero;
							Color sprCol2 = sprCol;
							sprCol2.A += (byte)(sprCol.A + 50);
							boostCol2.X = boostCol * 0.6f;
							boostCol2.Y = 1;
							spriteBatch.Draw(sprSheetTex, pos, spriteMgr.spriteRect[(int)Esprite.whitePixel], sprCol2, 0, spriteMgr.spriteOrigin[(int)Esprite.whitePixel], boostCol2, SpriteEffects.None, 0.0f);
						}

					}
					
					spriteBatch.Draw(sprSheetTex, pos, sprRect, col, rot, sprOrigin, scale, SpriteEffects.None, 0.0f);
				}

				return;
			}

			

			// skip negative sprites - size test
			if (tex.Width * scale < 1)
			{
				return;
			}
			if (tex.Height * scale < 1)
			{
				return;
			}

			// Loose textures are always centred on their middle, so a 64-pixel texture gets origin
			// 32,32.
			sprOrigin.X = tex.Width / 2f;
			sprOrigin.Y = tex.Height / 2f;

			if (mirror)
			{
				if (blur)
				{
					spriteBatch.Draw(tex, pos, null, sprCol, rot, sprOrigin, boostCol, SpriteEffects.FlipHorizontally, 0.0f);
				}
				spriteBatch.Draw(tex, pos, null, col, rot, sprOrigin, scale, SpriteEffects.FlipHorizontally, 0.0f);
			}
			else
			{
				if (blur)
				{
					spriteBatch.Draw(tex, pos, null, sprCol, rot, sprOrigin, boostCol, SpriteEffects.None, 0.0f);
				}
				spriteBatch.Draw(tex, pos, null, col, rot, sprOrigin, scale, SpriteEffects.None, 0.0f);
			}

			
		}

		
		/// <summary>
		/// Draws text scaled by fontScale and shifted by screen shake, optionally centred on pos
		/// and given a black shadow 2 pixels down and right. With checkOverflow it shrinks the text
		/// until it fits inside the title-safe margins.
		/// </summary>
		public void drawString(string txt, Vector2 pos, float rot, Color col, float scale, bool centered, bool centeredY, bool dropShadow, bool checkOverflow = false)
		{
			bool bb = true;

			scale *= fontScale;

			if (shakeTime > 0)
			{
				// shake screen
				pos.X += shakeOffestX;
				pos.Y += shakeOffestY;
			}

			Vector2 tmpPos = pos;

			do
			{
				// work out where to draw string
				if (centered)
				{
					// Centring subtracts half the scaled width (and height with centeredY) from
					// pos.
					Vector2 temp = font.MeasureString(txt);

					tmpPos.X = pos.X - ((temp.X * scale) / 2);
					if (centeredY)
					{
						tmpPos.Y = pos.Y - ((temp.Y * scale) / 2);
					}
				}

				if (checkOverflow)
				{

					// Each pass cuts the already-scaled size by 0.1. Example: with safeX 64, text
					// measuring 3000 wide at scale 0.45 is 1350 px and centred at 640 starts at
					// −35. One cut to 0.35 gives 1050 px starting at 115 and ending at 1165,
					// inside 1216, so the loop stops.
					if (tmpPos.X < safeX)
					{
						scale -= 0.1f;
					}
					else if (tmpPos.X + (font.MeasureString(txt).X * scale) > width - safeX)
					{
						scale -= 0.1f;
					}
					else
					{
						bb = false;
					}
				}
				else
				{
					bb = false;
				}

			} while (bb);
			

			if (dropShadow)
			{
				Color col2 = colBlack;
				col2.A = col.A;

				// The shadow takes the text's alpha so fading text fades its shadow too; tmpPos is
				// restored before the main draw.
				tmpPos.X += 2;
				tmpPos.Y += 2;
				spriteBatch.DrawString(font, txt, tmpPos, col2, rot, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
				tmpPos.X -= 2;
				tmpPos.Y -= 2;
			}

			spriteBatch.DrawString(font, txt, tmpPos, col, rot, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
			
		}
		

		/// <summary>
		/// Thin wrapper over spriteBatch.Draw that only adds the screen shake offset; there is no
		/// blur, alpha test or size test.
		/// </summary>
		public void sysSpriteDraw(Texture2D tex, Vector2 pos, Rectangle? rect, Color col, float rot, Vector2 origin, float scale, SpriteEffects sprEffect)
		{
			if (shakeTime > 0)
			{
				// shake screen
				pos.X += shakeOffestX;
				pos.Y += shakeOffestY;
			}
			spriteBatch.Draw(tex, pos, rect, col, rot, origin, scale, sprEffect, 0.0f);
		}

		public void sysSpriteDraw(Texture2D tex, Vector2 pos, Rectangle? rect, Color col, float rot, Vector2 origin, Vector2 scale, SpriteEffects sprEffect)
		{
			if (shakeTime > 0)
			{
				// shake screen
				pos.X += shakeOffestX;
				pos.Y += shakeOffestY;
			}

			spriteBatch.Draw(tex, pos, rect, col, rot, origin, scale, sprEffect, 0.0f);
		}

		public void error(string msg)
		{
		}

		/// <summary>
		/// Turns SelectMusic into SelectMusicPC when music comes from the PC. Error switches
		/// immediately. Every other mode is handed to transitionUI.startTransition, so gameMode
		/// still holds the old mode when this returns.
		/// </summary>
		public void setGameMode(EgameMode mode)
		{
			// check for PC music source
			if (mode == EgameMode.SelectMusic)
			{
				if (music.PCMode)
				{
					mode = EgameMode.SelectMusicPC;
				}
			}

			if (mode == EgameMode.Error)
			{
				midTransitionSetGameMode(mode);
				return;
			}

			transitionUI.startTransition(mode);
		}
		
		/// <summary>
		/// Switches the mode at once: it clears spot effects and the button bar left by the old
		/// screen, then calls the new screen's open method. Entering Playing instead blacks out the
		/// background and opens the HUD.
		/// </summary>
		public void midTransitionSetGameMode(EgameMode mode)
		{
			gameMode = mode;
			
			// clear spot effects between
			spotEffectMgr.clearSpotEffects();

			// clear buttons
			buttonBarUI.clear();
			
			switch (mode)
			{
				case EgameMode.PressStart: { pressStartUI.openPressStartScreen(); break; }
				case EgameMode.PressStartTheViz: { pressStartTheVizUI.openPressStartTheVizScreen(); break; }
				case EgameMode.MainMenu: { mainMenuUI.openMainMenu(); break; }
				case EgameMode.SelectMusic: { musicSelectUI.openMusicSelectMenu(); break; }
				case EgameMode.SelectMusicPC: { musicSelectPCUI.openMusicSelectPCMenu(); break; }
				case EgameMode.SelectMediaSource: { mediaSourceUI.openMediaSourceScreen(); break; }
				case EgameMode.Playing: { backgroundMgr.setBlack(); HUDMgr.openHUD(); break; }
				case EgameMode.GameOver: { gameOverUI.openGameOver(); break; }
				case EgameMode.Paused: { pauseMenuUI.openPauseMenu(); break; }
				case EgameMode.Intro: { introUI.openIntroScreen(); break; }
				case EgameMode.Tutorial: { tutorialUI.openTutorialScreen(); break; }
				case EgameMode.AlbumCleared: { albumClearedUI.openAlbumClearedScreen(); break; }
				case EgameMode.Stats: { statsUI.openStatsScreen(); break; }
				case EgameMode.Achievements: { achievementsUI.openAchievementsScreen(); break; }
				case EgameMode.Error: { errorUI.openErrorUI(); break; }
				case EgameMode.Credits: { creditsUI.openCreditsScreen(); break; }
				case EgameMode.Confirm: { confirmUI.openConfirmUI(); break; }
				case EgameMode.Exit: { exitUI.openExitScreen(); break; }
				case EgameMode.ExitTheViz: { exitTheVizUI.openExitTheVizScreen(); break; }
				case EgameMode.Loading: { loadingUI.openLoadingScreen(); break; }
				case EgameMode.MivaVex: { mivaVexUI.openMivaVexScreen(); break; }
				case EgameMode.LeaderBoards: { leaderBoardsUI.openLeaderBoardScreen(); break; }
				case EgameMode.Rank: { rankUI.openRankScreen(); break; }
				case EgameMode.PressStart2: { pressStartUI2.openPressStartScreen2(); break; }
				case EgameMode.Options: { optionsUI.openOptionsScreen(); break; }
				case EgameMode.Difficulty: { difficultyUI.openDifficultyScreen(); break; }
				case EgameMode.XboxTest: { xboxTestUI.openXboxTestScreen(); break; }
			}
		}

		/// <summary>
		/// Requests the Intro mode, starts the selected track from the PC or default source, and
		/// resets every gameplay manager. It then drops the music to 0.3 of master volume, so 0.8
		/// becomes 0.24.
		/// </summary>
		public void startIntro()
		{
			setGameMode(EgameMode.Intro);

			if (music.PCMode)
			{
				music.playSong(musicSelectPCUI.albumSelected, musicSelectPCUI.trackSelected, false);
			}
			else
			{
				music.playSong(musicSelectUI.albumSelected, musicSelectUI.trackSelected, musicSelectUI.fromDefault);
			}

			gameMgr.reset();
			shipMgr.reset();
			missileMgr.reset();
			multiplierMgr.resetMultiplier();
			
			colourMgr.reset(true);
			
			backgroundMgr.reset();
			waveBusterMgr.reset();

			achievementMgr.reset();

			// lower for start of track
			MediaPlayer.Volume = 0.3f * masterVolume;
		}

		/// <summary>
		/// Starts play and gives starting pickups by rank, around the centre 640,360. From rank 4
		/// there is a multiplier at 290,360, from rank 5 a volume pickup at 990,360, from 9 a power
		/// pickup at 640,110, and from 21 a multiplier at 640,610. From rank 26 all four are
		/// multipliers and makeBeatHazard is called. Example: rank 9 gets the left multiplier, the
		/// right volume pickup and the top power pickup.
		/// </summary>
		public void startGame()
		{
			setGameMode(EgameMode.Playing);

			// extra powers for certain ranks
			Vector2 pp = Vector2.Zero;
			
			if (gameMgr.rank >= 4)
			{
				pp.X = width / 2;
				pp.Y = height / 2;
				pp.X -= 350;
				multiplierMgr.reallyAddPickUp(pp, pickupType.multiplier);
			}
			
			if (gameMgr.rank >= 5)
			{
				pp.X = width / 2;
				pp.Y = height / 2;
				pp.X += 350;
				if (gameMgr.rank >= 26)
				{
					multiplierMgr.reallyAddPickUp(pp, pickupType.multiplier);
				}
				else
				{
					multiplierMgr.reallyAddPickUp(pp, pickupType.volPickup);
				}
			}

			if (gameMgr.rank >= 9)
			{
				pp.X = width / 2;
				pp.Y = height / 2;
				pp.Y -= 250;
				
				if (gameMgr.rank >= 26)
				{
					multiplierMgr.reallyAddPickUp(pp, pickupType.multiplier);
				}
				else
				{
					multiplierMgr.reallyAddPickUp(pp, pickupType.powPickup);
				}
			}

			if (gameMgr.rank >= 21)
			{
				pp.X = width / 2;
				pp.Y = height / 2;
				pp.Y += 250;
				multiplierMgr.reallyAddPickUp(pp, pickupType.multiplier);
			}

			if (gameMgr.rank >= 26)
			{
				multiplierMgr.makeBeatHazard();
			}
		}

		/// <summary>
		/// Adds thousands separators in place by walking from the right and inserting a comma
		/// before every third digit. Example: "1234567" gets a comma at index 4, giving "1234,567",
		/// then at index 1, giving "1,234,567". Strings of three characters or fewer are left
		/// alone. Inserting at i never moves the characters still to be visited, which all sit left
		/// of i.
		/// </summary>
		public void convertNumToScore(ref string txt)
		{
			int i;
			int count = 0;

			for (i = txt.Length - 1; i >= 1; i--)
			{
				count++;
				if (count == 3)
				{
					txt = txt.Insert(i, ",");
					count = 0;
				}
			}
		}

		/// <summary>
		/// Splits seconds into hours, minutes and seconds. Example: 125.7 gives "02:05", with
		/// minutes and seconds padded to two digits; with hours, 3725 gives "1:02:05".
		/// </summary>
		public void convertTimeToString(float t, ref string txt, int stringSize, bool incHours)
		{
			int hours = (int)t;
			hours /= (60 * 60);
			t -= (hours * 60 * 60);
			
			int mins = (int)t;
			mins /= (60);
			
			int secs = (int)(t - (mins * 60));

			// incHours forces the hours form even at zero hours, so 65 seconds gives "0:01:05".
			if (hours > 0 || incHours)
			{
				txt = hours + ":" + mins.ToString("00") + ":" + secs.ToString("00");
				return;
			}

			if (mins > 9)
			{
				txt = mins + ":";
			}
			else
			{
				txt = "0" + mins + ":";
			}

			if (secs > 9)
			{
				txt = txt + secs;
			}
			else
			{
				txt = txt + "0" + secs;
			}
		}

		/// <summary>
		/// Arms the motion blur: the next frame only captures the screen, and later frames overlay
		/// the capture until the timer reaches zero. speed sets how fast it fades.
		/// </summary>
		public void doMotionBlur(Vector2 pos, float speed)
		{
			motionBlurTimer = 1;
			motionBlurPos = pos;
			motionBlurSpeed = speed;
			motionBlurFirstFrame = true;
		}

		/// <summary>
		/// Counts the shake down by real frame time and picks a new random offset from −8 to 7
		/// pixels each axis, scaled by the time left. Example: with 0.5 seconds left the offsets
		/// stay within about ±4 pixels. Once the time runs out the offsets come out as 0.
		/// </summary>
		private void processScreenShake()
		{
			if (shakeTime > 0)
			{
				shakeTime -= nonPauseFrameTime;
				if (shakeTime < 0)
				{
					shakeTime = 0;
					shakeOffestX = 0;
					shakeOffestY = 0;
				}

				shakeOffestY = rand.Next(16) - 8;
				shakeOffestX = rand.Next(16) - 8;

				shakeOffestX *= shakeTime;
				shakeOffestY *= shakeTime;
			}
		}

		/// <summary>
		/// A shorter request never cuts an active shake; the longer remaining time wins.
		/// </summary>
		public void doScreenShake(float time)
		{
			if (time > shakeTime)
			{
				shakeTime = time;
			}
		}


		/// <summary>
		/// Flushes everything drawn so far and restarts the batch in additive blending; alphaBlend
		/// does the same for alpha blending.
		/// </summary>
		private void addative()
		{
			spriteBatch.End();
			spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);
		}

		private void alphaBlend()
		{
			spriteBatch.End();
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
		}

		/// <summary>
		/// Debug overlay that draws 1-pixel green lines at the four title-safe edges by stretching
		/// the sheet's white pixel. The bottom and right lines mirror safeY and safeX.
		/// </summary>
		public void drawSafeArea()
		{
			Vector2 pos = Vector2.Zero;
			Vector2 scale = Vector2.Zero;

			//top 
			pos.X = 0;
			pos.Y = safeY;
			scale.X = width;
			scale.Y = 1;
			sysSpriteDraw(sprSheetTex, pos, spriteMgr.getSpriteRect(Esprite.whitePixel), colGreen, 0, Vector2.Zero, scale, SpriteEffects.None);

			// bottom
			pos.X = 0;
			pos.Y = height - safeY;
			sysSpriteDraw(sprSheetTex, pos, spriteMgr.getSpriteRect(Esprite.whitePixel), colGreen, 0, Vector2.Zero, scale, SpriteEffects.None);

			// left
			pos.X = safeX;
			pos.Y = 0;
			scale.X = 1;
			scale.Y = 720;
			sysSpriteDraw(sprSheetTex, pos, spriteMgr.getSpriteRect(Esprite.whitePixel), colGreen, 0, Vector2.Zero, scale, SpriteEffects.None);

			// right
			pos.X = width - safeX;
			pos.Y = 0;
			sysSpriteDraw(sprSheetTex, pos, spriteMgr.getSpriteRect(Esprite.whitePixel), colGreen, 0, Vector2.Zero, scale, SpriteEffects.None);
		}
	
		
		
		/// <summary>
		/// In co-op both ships must be dying; otherwise only ship 0 counts.
		/// </summary>
		public bool areBothPlayersDying()
		{
			if (coopMode)
			{
				return shipMgr.ship[0].isDying && shipMgr.ship[1].isDying;
			}
			else
			{
				return shipMgr.ship[0].isDying;
			}
		}
		
		public bool isEitherPlayersDying()
		{
			if (coopMode)
			{
				return shipMgr.ship[0].isDying || shipMgr.ship[1].isDying;
			}
			else
			{
				return shipMgr.ship[0].isDying;
			}
		}
		
		/// <summary>
		/// Counts a dying ship as invincible too, so either state in either co-op ship returns
		/// true.
		/// </summary>
		public bool isEitherPlayerInvincible()
		{
			if (coopMode)
			{
				if (shipMgr.ship[0].isDying || shipMgr.ship[0].invincibleTimer > 0)
				{
					return true;
				}
				
				if (shipMgr.ship[1].isDying || shipMgr.ship[1].invincibleTimer > 0)
				{
					return true;
				}
				
				return false;
			}

			return shipMgr.ship[0].isDying || shipMgr.ship[0].invincibleTimer > 0;
		}
		
		/// <summary>
		/// Looks only at the gamer on the primary player's controller and returns false when nobody
		/// there is signed in.
		/// </summary>
		public bool isSignedIntoLive()
		{
            foreach (SignedInGamer g in Gamer.SignedInGamers)
			{
				if (g.PlayerIndex == playerIndex[0])
				{
					return g.IsSignedInToLive;
				}
			}
			return false;
        }

		
	}
}

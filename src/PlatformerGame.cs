/*
 * Runs an XNA platformer: the constructor fixes a 1280x720, 60 fps setup with timers and per-level
 * checkpoints, and LoadContent loads overlays, fonts and ambient sounds and starts looping music.
 * Update waits a second, asks the Guide for a storage device, reads the saved level index and
 * loads the first level; after that it handles input, trial and purchase flow, music, checkpoints,
 * death fades and restarts every frame. levelIndex is the shared state: LoadNextLevel
 * pre-increments it, so callers set it one below the level they want (-1 for level 0, 99 for level
 * 100). Draw shows the level and HUD only once that first load has happened.
 */
#region Using Statements

using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

#endregion

namespace Platformer
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class PlatformerGame : Microsoft.Xna.Framework.Game
    {
        // Resources for drawing.
		private bool isBuying;
        const bool drawComa = true;
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
		Timer trialCheckTimer;
		bool hasGoneToTrialExit = false;
		/// <summary>
		/// Ambient state: -1 none, 0 pending choice, 1 light rain, 2 heavy rain, 3 birds, 4 wind;
		/// ManageAmbientSounds moves between these as levelIndex changes.
		/// </summary>
		int ambientSound = -1;
		/// <summary>
		/// Set after the first load so LoadNextLevel can copy the music flag from the existing
		/// level instead of defaulting to on.
		/// </summary>
		bool hasLoadedLevels = false;
		bool guideIsTrial = false;
		SongCollection songs;
		

        SpriteFont hudFont;
		Timer playerDyingTimer;

        Texture2D winOverlay;
        Texture2D loseOverlay;
        Texture2D diedOverlay;
		Texture2D darkness;
		Texture2D whitePixel;

		int songToPlay;
		/// <summary>
		/// Alpha of the darkness overlay; UpdateDarkness swings it between 150 and 255.
		/// </summary>
		Color darknessColor = new Color(255, 255, 255, 255);
		Vector2 darknessPos = new Vector2(0,0);
		bool darknessGoingUp = true;
		/// <summary>
		/// False until the storage device has been chosen and the first level loaded; gates both
		/// the running branch of Update and all drawing in Draw.
		/// </summary>
		bool readyForLoad = false;
		Timer loadTimer;
		Timer checkSongTimer;
		Texture2D coma;
		Texture2D buttonY;
		Texture2D buttonB;
		Texture2D buttonLB;
		Texture2D buttonRB;
		Texture2D buttonX;
		Texture2D pause;
		
		/// <summary>
		/// Starts fully transparent; DeathFade raises and lowers its alpha through level.AdjustFade
		/// while the dying timer runs.
		/// </summary>
		Color deathFadeColor = new Color(255, 255, 255, 0);

        SpriteFont storyFont;
		SpriteFont storyFont2;
		// Meta-level game state.
        int levelIndex = -1;
		
        Level level;
		
		bool wasContinuePressed;
        const Buttons ContinueButton = Buttons.A;
		Timer slowTimer;
		bool savingOrLoading = false;
		GamePadState[] gamepadStates = new GamePadState[4];
		/// <summary>
		/// Index of the last gamepad that showed any input; kept between frames when no pad is
		/// active.
		/// </summary>
		int whichGamePad = 0;
		Timer isBuyingTimer;
		Timer savedMsgTimer;
		Timer notSavedMsgTimer;
		Timer notAllowedTimer;
		PlayerIndex playerIndex;
		/// <summary>
		/// Set when a trial session is sent back to level 0; SaveLevelIndex skips writing while it
		/// is set, and it clears once trialCheckTimer passes 3000.
		/// </summary>
		bool reverted = false;
		const int TargetFrameRate = 60;
		const int BackBufferWidth = 1280;
		const int BackBufferHeight = 720;
		Random rand = new Random();
		bool gameStarted = false;
		/// <summary>
		/// Slot per level index; only odd slots 1 to 13 get positions in the constructor, the rest
		/// keep default positions.
		/// </summary>
		Checkpoint[] checkpoints = new Checkpoint[15];

		Vector2 hudLocation = new Vector2();
		Vector2 center = new Vector2();
		Vector2 pausePos = new Vector2();
		/// <summary>
		/// Used as a scale, not a position: scaling the white overlay texture by 1280 and 720
		/// stretches it over the back buffer.
		/// </summary>
		Vector2 bottomRight = new Vector2(BackBufferWidth, BackBufferHeight);
		/// <summary>
		/// Screen centre; the pause image is drawn here with its own centre as origin.
		/// </summary>
		Vector2 spot = new Vector2(640,360);
		Vector2 vec35by35 = new Vector2(35, 35);
		Vector2 vec101by46 = new Vector2(101, 46);
		Vector2 vec100by45 = new Vector2(100, 45);
		Vector2 vec290by35 = new Vector2(290, 35);
		Vector2 vec351by46 = new Vector2(351, 46);
		Vector2 vec350by45 = new Vector2(350, 45);
		Vector2 vec1090by35 = new Vector2(1090, 35);
		Vector2 vec1165by35 = new Vector2(1165, 35);
		Vector2 vec1127by82 = new Vector2(1127, 82);
		Vector2 vec601by46 = new Vector2(601, 46);
		Vector2 vec600by45 = new Vector2(600, 45);
		Vector2 vec101by586 = new Vector2(101, 586);
		Vector2 vec100by585 = new Vector2(100, 585);
		
		/// <summary>
		/// Alpha 180 out of 255, drawn with the non-premultiplied blend set up in DrawHud.
		/// </summary>
		Color fadedWhite = new Color(255, 255, 255, 180);
		Color fadedBlack = new Color(0, 0, 0, 180);

		SafeArea safeArea;
		SoundEffect rain;
		SoundEffectInstance rainInstance;
		SoundEffect birds;
		SoundEffectInstance birdsInstance;
		SoundEffect wind;
		SoundEffectInstance windInstance;

		StorageDevice device;

		/// <summary>
		/// Handle of the asynchronous storage device selector; polled each frame until IsCompleted.
		/// </summary>
		IAsyncResult result;
		object stateobj;
		/// <summary>
		/// Makes sure the storage selector is opened only once; later frames just poll result.
		/// </summary>
		bool GameSaveRequested;

        // How long the "level start" warning is displayed for.
        static readonly TimeSpan WarningTime = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Sets up graphics size, timers, checkpoint coordinates, content root and the
        /// GamerServices component needed by the Guide and Gamer calls in Update.
        /// </summary>
        public PlatformerGame()
        {
			safeArea = new SafeArea();

            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = BackBufferWidth;
            graphics.PreferredBackBufferHeight = BackBufferHeight;

			playerDyingTimer = new Timer();
			savedMsgTimer = new Timer();
			notSavedMsgTimer = new Timer();
			loadTimer = new Timer();
			slowTimer = new Timer();
			isBuyingTimer = new Timer();
			notAllowedTimer = new Timer();
			checkSongTimer = new Timer();
			checkSongTimer.TimeElapsed = 300001;
			// These timers start above the thresholds tested in Update and DrawHud (5000, 2000,
			// 3500, 2000), so no message or death fade shows at startup.
			notAllowedTimer.TimeElapsed = 5001;
			savedMsgTimer.TimeElapsed = 2001;
			notSavedMsgTimer.TimeElapsed = 4001;
			playerDyingTimer.TimeElapsed = 5000;
			// All 15 entries are created so checkpoints[levelIndex] is never null for indices 0 to
			// 14.
			for (int ic = 0; ic < 15; ic++)
			{
				checkpoints[ic] = new Checkpoint();
			}
			// Each odd level gets two checkpoint positions, passed to the Level constructor in
			// LoadNextLevel.
			checkpoints[1].Position = new Vector2(7323, 240);
			checkpoints[1].Position2 = new Vector2(16426,192);
			checkpoints[3].Position = new Vector2(4972, 240);
			checkpoints[3].Position2 = new Vector2(12895, 288);
			checkpoints[5].Position = new Vector2(6210, 240);
			checkpoints[5].Position2 = new Vector2(12705, 288);
			checkpoints[7].Position = new Vector2(5925, 48);
			checkpoints[7].Position2 = new Vector2(10925, 288);
			checkpoints[9].Position = new Vector2(6820, 480);
			checkpoints[9].Position2 = new Vector2(11553, 432);
			checkpoints[11].Position = new Vector2(6789, 576);
			checkpoints[11].Position2 = new Vector2(13196, 96);
			checkpoints[13].Position = new Vector2(5149, 240);
			checkpoints[13].Position2 = new Vector2(10073, 528);

			songToPlay = rand.Next(0,6);
            Content.RootDirectory = "Content";

            Components.Add(new GamerServicesComponent(this));
            // 10,000,000 ticks per second divided by 60 gives 166,666 ticks, about 16.67 ms per
            // fixed update.
            TargetElapsedTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / TargetFrameRate);
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
			safeArea.LoadGraphicsContent(graphics.GraphicsDevice);
            hudFont = Content.Load<SpriteFont>("Fonts/Hud");
            winOverlay = Content.Load<Texture2D>("Overlays/you_win");
            loseOverlay = Content.Load<Texture2D>("Overlays/you_lose");
            diedOverlay = Content.Load<Texture2D>("Overlays/you_died");
			darkness = Content.Load<Texture2D>("Overlays/darkness");
			whitePixel = Content.Load<Texture2D>("Overlays/white");
			coma = Content.Load<Texture2D>("Overlays/coma");
			buttonX = Content.Load<Texture2D>("Overlays/button_x");
			buttonY = Content.Load<Texture2D>("Overlays/button_y");
			buttonB = Content.Load<Texture2D>("Overlays/button_b");
			buttonLB = Content.Load<Texture2D>("Overlays/bumper_left");
			buttonRB = Content.Load<Texture2D>("Overlays/bumper_right");
			pause = Content.Load<Texture2D>("Overlays/pause");
			// Half the pause texture's size, used as the draw origin so the image centres on spot.
			pausePos = new Vector2(pause.Width / 2, pause.Height / 2);

            storyFont = Content.Load<SpriteFont>("Fonts/StoryFont");
			storyFont2 = Content.Load<SpriteFont>("Fonts/StoryFont2");

			rain = Content.Load<SoundEffect>("Sounds/rain2");
			birds = Content.Load<SoundEffect>("Sounds/birds");
			wind = Content.Load<SoundEffect>("Sounds/WIND");
			// A single song looped for the whole session; Update pauses and resumes it to follow
			// the player's music setting.
			MediaPlayer.Play(Content.Load<Song>("Sounds/all_music"));
			MediaPlayer.IsRepeating = true;

			trialCheckTimer = new Timer();

		}

		/// <summary>
		/// Reads the int saved by SaveLevelIndex into levelIndex; the caller then runs
		/// LoadNextLevel, which adds one. Example: a file holding 4 leads to level 5 being loaded.
		/// </summary>
		private void LoadLevelIndex(string path, StorageDevice device )
		{
			 
			StorageContainer container = device.OpenContainer("GameSave"); 
			 
			string filename = Path.Combine(container.Path, "save.txt");
			// Check to see whether the save exists. 
			if (!File.Exists(filename)) 
			{
				// With no save file levelIndex is left as it was, -1 at startup, so play begins at
				// level 0.
				container.Dispose();
				return;
			}
			// Open the file. 
			FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read);

			// Read the data from the file. 
			XmlSerializer serializer = new XmlSerializer(typeof(int)); 
			// The file holds a single XML-serialized int.
			levelIndex = (int)serializer.Deserialize(XmlReader.Create(fs));
			// Close the file. 
			fs.Close(); 
			// Dispose the container, to commit the change. 
			container.Dispose(); 
			savingOrLoading = false;
		}

		/// <summary>
		/// Stores levelIndex minus one so that a later LoadLevelIndex followed by LoadNextLevel
		/// lands on the level just loaded.
		/// </summary>
		private void SaveLevelIndex(string path, StorageDevice device)
		{
			// Nothing is written right after a trial revert or on level 100, so the earlier
			// progress stays in the file.
			if (!reverted && levelIndex != 100) 
			{
				// Open a storage container. 
				StorageContainer container = device.OpenContainer("GameSave"); 

				 
				// Get the path of the save game. 
				string filename = Path.Combine(container.Path, "save.txt");
				
				// Open the file, creating it if necessary. 
				FileStream fs = File.Open(filename, FileMode.Create); 

			    // Example: after level 5 loads, 4 is written; after a new game loads level 0, -1
			    // is written, which restarts at level 0 next time.
			    int myLevelIndex = levelIndex - 1;
				// Convert the object to XML data and put it in the stream. 
				XmlSerializer serializer = new XmlSerializer(typeof(int)); 
				serializer.Serialize(fs, myLevelIndex); 
				 
				// Close the file. 
				fs.Close(); 
				 
				// Dispose the container, to commit changes. 
				container.Dispose();
			}
			savingOrLoading = false;
		}

		/// <summary>
		/// Called every frame; picks a looping ambient sound from levelIndex: wind below 2, light
		/// rain on 3 and 9, heavy rain on 4 to 8, birds on 10 to 49. Each switch stops all three
		/// instances before starting the new one so only one loop plays.
		/// </summary>
		protected void ManageAmbientSounds() 
		{
			// caps
			if (levelIndex == 2 || levelIndex == -1 || levelIndex > 50)
			{
				// stop bg seq.
				if (this.rainInstance != null)
					this.rainInstance.Stop(true);
				if(this.windInstance != null)
					this.windInstance.Stop(true);
				if(this.birdsInstance != null)
					this.birdsInstance.Stop(true);
				// Levels 2, -1 and above 50 stop everything; for level 2 the next block sets state
				// 0 again, but no branch in state 0 matches, so it stays silent.
				this.ambientSound = -1;
			}

			// Any loaded level with no ambient running becomes pending so the state 0 block can
			// pick a sound on the same call.
			if (levelIndex > -1 && this.ambientSound == -1)
			{
				this.ambientSound = 0;
			}

			// Pending: the first range that matches starts its sound; the heavy rain and birds
			// branches return at once, the others fall through to later blocks that find no
			// further change.
			if (this.ambientSound == 0)
			{  
				if (levelIndex < 2)
				{
					if (this.rainInstance != null)
						this.rainInstance.Stop(true);
					if (this.windInstance != null)
						this.windInstance.Stop(true);
					if (this.birdsInstance != null)
						this.birdsInstance.Stop(true);
					// Looping wind at volume 0.09, normal pitch and centre pan.
					this.windInstance = this.wind.Play(.09f, 0f, 0f, true);
					this.ambientSound = 4;
				}

				if (levelIndex == 3 || levelIndex == 9)
				{
					if (this.rainInstance != null)
						this.rainInstance.Stop(true);
					if (this.windInstance != null)
						this.windInstance.Stop(true);
					if (this.birdsInstance != null)
						this.birdsInstance.Stop(true);
					this.rainInstance = this.rain.Play(.045f, .1f, 0f, true);
					this.ambientSound = 1;
				}

				if (levelIndex >= 4 && levelIndex <= 8)
				{
					if (this.rainInstance != null)
						this.rainInstance.Stop(true);
					if (this.windInstance != null)
						this.windInstance.Stop(true);
					if (this.birdsInstance != null)
						this.birdsInstance.Stop(true);
					this.rainInstance = this.rain.Play(.08f, 0f, 0f, true);
					this.ambientSound = 2;
					return;
				}

				if (levelIndex >= 10 && levelIndex < 50)
				{
					if (this.rainInstance != null)
						this.rainInstance.Stop(true);
					if (this.windInstance != null)
						this.windInstance.Stop(true);
					if (this.birdsInstance != null)
						this.birdsInstance.Stop(true);
					this.birdsInstance = this.birds.Play(.075f, 0f, 0f, true);
					this.ambientSound = 3;
					return;
				}
			}

			// Light rain switches to wind, heavy rain or birds; staying on level 3 or 9 leaves it
			// playing.
			if (this.ambientSound == 1)
			{
				if (levelIndex < 2)
				{
					if (this.rainInstance != null)
						this.rainInstance.Stop(true);
					if (this.windInstance != null)
						this.windInstance.Stop(true);
					if (this.birdsInstance != null)
						this.birdsInstance.Stop(true);
					this.windInstance = this.wind.Play(.09f, 0f, 0f, true);
					this.ambientSound = 4;
				}

				if (levelIndex >= 4 && levelIndex <= 8)
				{
					if (this.rainInstance != null)
						this.rainInstance.Stop(true);
					if (this.windInstance != null)
						this.windInstance.Stop(true);
					if (this.birdsInstance != null)
						this.birdsInstance.Stop(true);
					this.rainInstance = this.rain.Play(.08f, 0f, 0f, true);
					this.ambientSound = 2;
					return;
				}

				if (levelIndex >= 10 && levelIndex < 50)
				{
					if (this.rainInstance != null)
						this.rainInstance.Stop(true);
					if (this.windInstance != null)
						this.windInstance.Stop(true);
					if (this.birdsInstance != null)
						this.birdsInstance.Stop(true);
					this.birdsInstance = this.birds.Play(.075f, 0f, 0f, true);
					this.ambientSound = 3;
					return;
				}
			}

			// Heavy rain can leave for light rain (via state 0), wind or birds.
			if (this.ambientSound == 2)
			{
				// Light rain follows heavy rain: back to pending, which starts it next frame.
				if (levelIndex == 3 || levelIndex == 9)
					this.ambientSound = 0;

				if (levelIndex < 2)
				{
					if (this.rainInstance != null)
						this.rainInstance.Stop(true);
					if (this.windInstance != null)
						this.windInstance.Stop(true);
					if (this.birdsInstance != null)
						this.birdsInstance.Stop(true);
					this.windInstance = this.wind.Play(.09f, 0f, 0f, true);
					this.ambientSound = 4;
				}

				if (levelIndex >= 10 && levelIndex < 50)
				{
					if (this.rainInstance != null)
						this.rainInstance.Stop(true);
					if (this.windInstance != null)
						this.windInstance.Stop(true);
					if (this.birdsInstance != null)
						this.birdsInstance.Stop(true);
					this.birdsInstance = this.birds.Play(.075f, 0f, 0f, true);
					this.ambientSound = 3;
					return;
				}
			}

			// Birds only switch when the level drops below 2; every other level keeps the birds
			// loop.
			if (this.ambientSound == 3)
			{
				if (levelIndex < 2)
				{
					if (this.rainInstance != null)
						this.rainInstance.Stop(true);
					if (this.windInstance != null)
						this.windInstance.Stop(true);
					if (this.birdsInstance != null)
						this.birdsInstance.Stop(true);
					this.windInstance = this.wind.Play(.09f, 0f, 0f, true);
					this.ambientSound = 4;
					return;
				}
			}

			// Wind switches to light rain, heavy rain or birds once the level reaches 3 or higher.
			if (this.ambientSound == 4) 
			{
				if (levelIndex == 3 || levelIndex == 9)
				{
					if (this.rainInstance != null)
						this.rainInstance.Stop(true);
					if (this.windInstance != null)
						this.windInstance.Stop(true);
					if (this.birdsInstance != null)
						this.birdsInstance.Stop(true);
					this.rainInstance = this.rain.Play(.045f, .1f, 0f, true);
					this.ambientSound = 1;
				}

				if (levelIndex >= 4 && levelIndex <= 8)
				{
					if (this.rainInstance != null)
						this.rainInstance.Stop(true);
					if (this.windInstance != null)
						this.windInstance.Stop(true);
					if (this.birdsInstance != null)
						this.birdsInstance.Stop(true);
					this.rainInstance = this.rain.Play(.08f, 0f, 0f, true);
					this.ambientSound = 2;
					return;
				}
				if (levelIndex >= 10 && levelIndex < 50)
				{
					if (this.rainInstance != null)
						this.rainInstance.Stop(true);
					if (this.windInstance != null)
						this.windInstance.Stop(true);
					if (this.birdsInstance != null)
						this.birdsInstance.Stop(true);
					this.birdsInstance = this.birds.Play(.075f, 0f, 0f, true);
					this.ambientSound = 3;
				}

			}

		}

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
			// Blocks the game thread for at least one millisecond each update.
			System.Threading.Thread.Sleep(1);

			
			checkSongTimer.UpdateTimer(gameTime);

			ManageAmbientSounds();

			// The purchase cooldown only advances below level 50, so on the higher levels it stays
			// where it was.
			if (levelIndex < 50)
				isBuyingTimer.UpdateTimer(gameTime);
			notAllowedTimer.UpdateTimer(gameTime);

			loadTimer.UpdateTimer(gameTime);
			bool guideIsVisible = false;
			this.guideIsTrial = false;

			// Level 0 and any level above 14 clear every checkpoint, so a new game or a finished
			// run starts without saved checkpoints.
			if (this.levelIndex > 14 || this.levelIndex == 0)
			{
				for (int io = 0; io < 15; io++)
				{
					this.checkpoints[io].Activated = false;
					this.checkpoints[io].Activated2 = false;
				}
			}

			guideIsVisible = Guide.IsVisible;
			guideIsTrial = Guide.IsTrialMode;

			// The first second after start does nothing; then the startup branch runs until
			// readyForLoad, and the game branch runs after that.
			if (loadTimer.TimeElapsed > 1000)
			{
				if (!this.readyForLoad)
				{
					if (!guideIsVisible)
					{
						if (!this.GameSaveRequested)
						{
							// Chooses the first signed-in gamer slot, falling back to player one,
							// for later purchase and privilege checks.
							this.GameSaveRequested = true;
							
							// reset player index, find an active one.
							if (Gamer.SignedInGamers[PlayerIndex.One] != null)
							{
								playerIndex = PlayerIndex.One;
							}
							else if (Gamer.SignedInGamers[PlayerIndex.Two] != null)
							{
								playerIndex = PlayerIndex.Two;
							}
							else if (Gamer.SignedInGamers[PlayerIndex.Three] != null)
							{
								playerIndex = PlayerIndex.Three;
							}
							else if (Gamer.SignedInGamers[PlayerIndex.Four] != null)
							{
								playerIndex = PlayerIndex.Four;
							}
							else
							{
								playerIndex = PlayerIndex.One;
							}

							// Begin the save. 
							result = Guide.BeginShowStorageDeviceSelector(null, null);
						}

						if (result.IsCompleted)
						{
							// End the save. 
							this.device = Guide.EndShowStorageDeviceSelector(result);
							readyForLoad = true;
							savingOrLoading = true;
							// The first else belongs to IsConnected and the second to the null
							// check, so both a missing and a disconnected device start from level
							// -1 without loading.
							if(device != null)
							if (device.IsConnected)
								LoadLevelIndex("", device);
							else
								{ levelIndex = -1; savingOrLoading = false; }
							else
							{ levelIndex = -1; savingOrLoading = false; }

							// Now we load.
							LoadNextLevel();
							// From here on LoadNextLevel copies the music setting from the current
							// level.
							this.hasLoadedLevels = true;
						}
					}
				}
				else
				{
					// Input is read before the level updates, so exits and restarts chosen by
					// input apply this frame.
					HandleInput();

					if (guideIsVisible)
					{
						// An open Guide overlay forces the level into pause.
						level.Paused = true;
					}

					if (level.Player.exitGame)
						this.Exit();

					// After the marketplace has closed for more than 3 seconds in trial mode, a
					// new purchase request is allowed.
					if (!guideIsVisible && guideIsTrial && isBuyingTimer.TimeElapsed > 3000 && levelIndex < 50)
					{
						isBuying = false;
					}

					if (!level.buyGame && guideIsTrial)
					{
						isBuying = false;
					}

					// The level asks to buy; the marketplace opens only for a signed-in gamer
					// allowed to purchase, otherwise the 5-second refusal message is shown.
					if (level.buyGame && !isBuying)
					{
							if (Gamer.SignedInGamers[playerIndex] != null)
							{
								if (Gamer.SignedInGamers[playerIndex].Privileges.AllowPurchaseContent)
								{
									isBuying = true;
									Guide.ShowMarketplace(playerIndex);
									isBuyingTimer.RestartTimer();
								}
								else
								{
									// Restarting only after 5000 ms keeps a held request from
									// extending the message forever.
									if (notAllowedTimer.TimeElapsed > 5000)
										notAllowedTimer.RestartTimer();
								}
							}
							else
							{
								if (notAllowedTimer.TimeElapsed > 5000)
									notAllowedTimer.RestartTimer();
							}
					}

					trialCheckTimer.UpdateTimer(gameTime);

					if (level.Player.MusicPlaying)
					{
						// Music follows the player's flag each frame: resume when on and paused,
						// pause when on and playing is no longer wanted.
						if (MediaPlayer.State == MediaState.Paused)
						{
							MediaPlayer.Resume();
						}
					}
					else
					{
						if (MediaPlayer.State == MediaState.Playing)
						{
							MediaPlayer.Pause();
						}
					}

					// In trial mode, between 1 and 2 seconds of trialCheckTimer, a loaded save is
					// dropped and play restarts at level 0; DrawHud covers the screen in white
					// before that.
					if (trialCheckTimer.TimeElapsed > 1000 && trialCheckTimer.TimeElapsed < 2000 && !reverted && guideIsTrial && levelIndex != -1)
					{
						reverted = true;
						levelIndex = -1;
						LoadNextLevel();
					}

					if (trialCheckTimer.TimeElapsed > 3000)
					{
						reverted = false;
					}

					// After 360,000 ms (six minutes) of trial, levelIndex 99 makes LoadNextLevel
					// load level 100; once the game is bought, the block below reloads the saved
					// index, still untouched because level 100 is never saved.
					if (trialCheckTimer.TimeElapsed > 360000 && !hasGoneToTrialExit && guideIsTrial)
					{
						hasGoneToTrialExit = true;
						levelIndex = 99;
						LoadNextLevel();
					}

					// if we just purchased the game 
					if (!guideIsTrial && levelIndex == 100)
					{		
						// be sure to load the previous level index
						// just in case
						if(device != null)
							if (device.IsConnected)
								LoadLevelIndex("", device);
							else
								{ levelIndex = -1; savingOrLoading = false; }
							else
							{ levelIndex = -1; savingOrLoading = false; }
						
						// then go to the level we should be on.
						LoadNextLevel();
					}

					// Message timers advance only in the running branch, so the messages fade on
					// game time.
					savedMsgTimer.UpdateTimer(gameTime);
					notSavedMsgTimer.UpdateTimer(gameTime);

					// Checkpoint flags are passed only for indices below 14; other levels get
					// none.
					if (levelIndex < 14)
						level.Update(gameTime, playerDyingTimer, checkpoints[levelIndex].Activated, checkpoints[levelIndex].Activated2);
					else
						level.Update(gameTime, playerDyingTimer, false, false);
					
					// The level reports checkpoints the player reached; storing them here lets a
					// reload of the same level keep them until the reset at level 0 or above 14.
					if (level.UnlockCheckPoint && levelIndex < 14)
						checkpoints[levelIndex].Activated = true;
					if (level.UnlockCheckPoint2 && levelIndex < 14)
						checkpoints[levelIndex].Activated2 = true;

					playerDyingTimer.UpdateTimer(gameTime);
					// A death restarts the dying timer, which drives DeathFade, the white overlay
					// in DrawHud and the 840 ms exit delay in HandleInput.
					if (level.HasDied == true)
					{
						level.HasDied = false;
						playerDyingTimer.RestartTimer();
					}

					// Fades the screen in and out over the first 2000 ms after a death.
					if (playerDyingTimer.TimeElapsed < 2000)
					{
						DeathFade();
					}

					// A restart request is cleared first so ReloadCurrentLevel runs once.
					if (level.Player.RestartLevel)
					{
						level.Player.RestartLevel = false;
						ReloadCurrentLevel();
					}
					// Darkness alpha changes by one step per update, independent of elapsed time.
					UpdateDarkness(gameTime);
				}

			}


			
            base.Update(gameTime);
        }

		/// <summary>
		/// Moves alpha by one per call, up to 255 and down to 150, and spends one extra call at
		/// each end flipping direction; at 60 updates per second one sweep of 105 steps takes about
		/// 1.75 s.
		/// </summary>
		protected void UpdateDarkness(GameTime gameTime)
		{
			if (this.darknessGoingUp == true && this.darknessColor.A < 255)
				this.darknessColor.A += 1;
			else if (this.darknessGoingUp == true && this.darknessColor.A >= 255)
				this.darknessGoingUp = false;
			else if (this.darknessGoingUp == false && this.darknessColor.A > 150)
				this.darknessColor.A -= 1;
			else if (this.darknessGoingUp == false && this.darknessColor.A <= 150)
				this.darknessGoingUp = true;
		}

        /// <summary>
        /// Chooses the active gamepad, handles pause-menu buttons, respawns a dead player and moves
        /// on once the exit is reached.
        /// </summary>
        private void HandleInput()
        {
            KeyboardState keyboardState = Keyboard.GetState();
			gamepadStates[0] = GamePad.GetState(PlayerIndex.One);
			gamepadStates[1] = GamePad.GetState(PlayerIndex.Two);
			gamepadStates[2] = GamePad.GetState(PlayerIndex.Three);
			gamepadStates[3] = GamePad.GetState(PlayerIndex.Four);
			int io;
			GamePadState gamepadState = new GamePadState();
			for (io = 0; io < 4; io++)
			{
				// Any face button, bumper, d-pad, trigger above 0.3, Start, Back or a left stick X
				// beyond 0.3 counts; the lowest-numbered active pad wins.
				if (gamepadStates[io].Buttons.A == ButtonState.Pressed || gamepadStates[io].Buttons.X == ButtonState.Pressed || gamepadStates[io].Buttons.B == ButtonState.Pressed || gamepadStates[io].Buttons.Y == ButtonState.Pressed || gamepadStates[io].Buttons.LeftShoulder == ButtonState.Pressed || gamepadStates[io].Buttons.RightShoulder == ButtonState.Pressed || gamepadStates[io].DPad.Down == ButtonState.Pressed || gamepadStates[io].DPad.Up == ButtonState.Pressed || gamepadStates[io].DPad.Left == ButtonState.Pressed || gamepadStates[io].DPad.Right == ButtonState.Pressed || Math.Abs(gamepadStates[io].ThumbSticks.Left.X) > 0.3f || gamepadStates[io].Triggers.Right > 0.3f || gamepadStates[io].Triggers.Left > 0.3f || gamepadStates[io].Buttons.Start == ButtonState.Pressed || gamepadStates[io].Buttons.Back == ButtonState.Pressed)
				{
					whichGamePad = io;
					break;
				}
			}
			// With no active pad this frame the previous pad stays selected.
			gamepadState = gamepadStates[whichGamePad];

			if (whichGamePad == 0)
				playerIndex = PlayerIndex.One;
			else if (whichGamePad == 1)
				playerIndex = PlayerIndex.Two;
			else if(whichGamePad == 2)
				playerIndex = PlayerIndex.Three;
			else if(whichGamePad == 3)
				playerIndex = PlayerIndex.Four;

			// quit
			if (level.Paused)
			{
				
				// Y quits only when neither bumper is held, so Y pressed with the new-game chord
				// does not exit.
				if (gamepadState.Buttons.Y == ButtonState.Pressed && gamepadState.Buttons.LeftShoulder != ButtonState.Pressed && gamepadState.Buttons.RightShoulder != ButtonState.Pressed)
				{
					this.Exit();
				}
			}

			if (level.Paused)
			{
				
				// Both bumpers start a new game: -1 loads level 0, and its save writes -1,
				// replacing the stored progress.
				if (gamepadState.Buttons.LeftShoulder == ButtonState.Pressed && gamepadState.Buttons.RightShoulder == ButtonState.Pressed)
				{
					this.levelIndex = -1;
					LoadNextLevel();
				}
			}
			
			// game alread paused..check to see if the user wants to buy
			if (level.Paused && guideIsTrial)
			{
				// show buy marketplace
				if (gamepadState.Buttons.X == ButtonState.Pressed)
				{
					// isBuying blocks a second marketplace request until Update clears it.
					if (isBuying == false)
					{
						if (Gamer.SignedInGamers[playerIndex] != null)
						{
							if (Gamer.SignedInGamers[playerIndex].Privileges.AllowPurchaseContent)
							{
								isBuyingTimer.RestartTimer();
								isBuying = true;
								Guide.ShowMarketplace(playerIndex);
							}
							else
							{
								if (notAllowedTimer.TimeElapsed > 5000)
									notAllowedTimer.RestartTimer();
							}
						}
						else
						{
							if (notAllowedTimer.TimeElapsed > 5000)
								notAllowedTimer.RestartTimer();
						}
					}
				}
			}
			bool continuePressed =
                keyboardState.IsKeyDown(Keys.Space) ||
                gamepadState.IsButtonDown(ContinueButton) ||
				keyboardState.IsKeyDown(Keys.Up) ||
				keyboardState.IsKeyDown(Keys.W);

			// StartNewLife runs every frame the player is not alive.
			if (!level.Player.IsAlive)
			{
				// Animate the death of the player and then start a new life.
				level.StartNewLife();
			}

			// Waiting 840 ms on the dying timer holds the level change back right after a death.
			if (level.ReachedExit && playerDyingTimer.TimeElapsed > 840)
			{
				LoadNextLevel();
				
				// Same nested else pairing as in Update: a connected device shows the saved
				// message, otherwise the disconnected message.
				if(device != null)
				if(device.IsConnected)
					savedMsgTimer.RestartTimer();
				else
					notSavedMsgTimer.RestartTimer();
				else
					notSavedMsgTimer.RestartTimer();

			}
			
            wasContinuePressed = continuePressed;
        }

		/// <summary>
		/// Before 1150 ms the fade gets +10 per call, after it -10; at exactly 1150 ms nothing
		/// changes.
		/// </summary>
		private void DeathFade()
		{
			if (playerDyingTimer.TimeElapsed < 1150)
				deathFadeColor = level.AdjustFade(10, deathFadeColor);

			if (playerDyingTimer.TimeElapsed > 1150)
				deathFadeColor = level.AdjustFade(-10, deathFadeColor);
		}

        /// <summary>
        /// Advances levelIndex until a level file exists, replaces the current level, saves
        /// progress when a storage device is connected and keeps the music setting across the
        /// switch.
        /// </summary>
        private void LoadNextLevel()
        {

            
			bool playingMusic = true;

			// Before the first load there is no level to read, so music defaults to on.
			if(hasLoadedLevels)
				playingMusic = this.level.Player.MusicPlaying;
            
            // reset levelIndex if we overstep bounds
			while (true)
			{
				// move to the next level
				string levelPath = string.Format("Levels/{0}.txt", ++levelIndex);
				
					// Level files live under Content/Levels in the title folder, named by index,
					// for example Levels/3.txt.
					levelPath = Path.Combine(StorageContainer.TitleLocation, "Content/" + levelPath);

					if (File.Exists(levelPath))
					{
						// Unloads the content for the current level before loading the next one.
						if (level != null)
							level.Dispose();

						// Only levels below 14 get checkpoint positions and flags; others get zero
						// positions and no checkpoints.
						if(levelIndex < 14)
							level = new Level(Services, levelPath, checkpoints[levelIndex].Position, checkpoints[levelIndex].Position2, checkpoints[levelIndex].Activated, checkpoints[levelIndex].Activated2, levelIndex);
						else
							level = new Level(Services, levelPath, Vector2.Zero, Vector2.Zero, false, false, levelIndex);

						level.Index = levelIndex;

						if (device != null)
						{
							if (device.IsConnected)
							{
								savingOrLoading = true;
								SaveLevelIndex("", device);
							}
						}

						// The new level's player starts with the previous music setting.
						level.Player.MusicPlaying = playingMusic;

						// Forces a collection right after the old level is disposed.
						GC.Collect();
						
						return;
					}
					else
					{
						// A missing file wraps levelIndex to -1 so the next pass loads level 0;
						// only a missing level 0 throws. Example: with files 0 to 13, moving past
						// 13 misses 14 and loads 0.
						if (levelIndex == 0)// Throw an error if no levels are loaded.
							throw new Exception("No levels found.");
						else// Try to reset back to level 0.  This usually only happens when game was won.
							levelIndex = -1;
					}
				}
			
        }

        /// <summary>
        /// Steps one back so LoadNextLevel's increment reloads the same index; the reload also
        /// saves again.
        /// </summary>
        public void ReloadCurrentLevel()
        {
            --levelIndex;
            LoadNextLevel();
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.White);
            // Before the storage device is chosen and a level is loaded, only the white clear is
            // shown.
            if (loadTimer.TimeElapsed > 1000 && readyForLoad == true)
			{
				level.Draw(gameTime, spriteBatch);

				DrawHud();
			}
            base.Draw(gameTime);
        }

        private void DrawHud()
        {
            // Non-premultiplied blending makes straight-alpha colours such as fadedWhite draw
            // translucent.
            spriteBatch.Begin(blendState: BlendState.NonPremultiplied);

            Rectangle titleSafeRegion = GraphicsDevice.Viewport.TitleSafeArea;

			hudLocation.X = titleSafeRegion.X;
			hudLocation.Y = titleSafeRegion.Y;
			center.X = titleSafeRegion.X + (titleSafeRegion.Width / 2.0f);
			center.Y = titleSafeRegion.Y + (titleSafeRegion.Height / 2.0f);
			
			

			// Hides the level in white for the first second of trialCheckTimer in trial mode,
			// before the revert to level 0 runs.
			if (guideIsTrial && trialCheckTimer.TimeElapsed < 1000)
			{
				spriteBatch.Draw(this.whitePixel, Vector2.Zero, null, Color.White, 0f, Vector2.Zero, this.bottomRight, SpriteEffects.None, 1);
			}

			// The darkness overlay is drawn each frame with the pulsing alpha from UpdateDarkness.
			spriteBatch.Draw(this.darkness, this.darknessPos, this.darknessColor);


			if (this.level.Player.LevelEditorEnabled == false)
			{
				// The coma overlay is drawn at double size, tinted by the player's current colour,
				// unless the level editor is on.
				spriteBatch.Draw(this.coma, this.darknessPos, null, this.level.Player.comaColor, 0f, Vector2.Zero, 2.0f, SpriteEffects.None, 1f);
			}

			// Full-screen white tinted by deathFadeColor, matching the 2000 ms window in which
			// Update runs DeathFade.
			if (playerDyingTimer.TimeElapsed < 2000)
			{
				spriteBatch.Draw(this.whitePixel, Vector2.Zero, null, deathFadeColor, 0f, Vector2.Zero, this.bottomRight, SpriteEffects.None, 1);
			}

			string musicText;

			if (level.Paused)
			{
				// Pause menu: button icons with labels for quit, music toggle and new game, plus
				// the trial purchase hint when in trial below level 50.
				spriteBatch.Draw(pause, this.spot, null, Color.White, 0f, pausePos, 1f, SpriteEffects.None, 1f);
				spriteBatch.Draw(buttonY, new Vector2( 95, 58), fadedWhite);
				// Each label is drawn first in black one pixel down-right, then in white on top,
				// giving a shadow.
				spriteBatch.DrawString(storyFont, "Quit Game", new Vector2(156,70), fadedBlack);
				spriteBatch.DrawString(storyFont, "Quit Game", new Vector2(155, 69), fadedWhite);

				if (this.level.Player.MusicPlaying)
				musicText = "Music Off";
				else
				musicText = "Music On";

				spriteBatch.Draw(buttonB, new Vector2(330, 58), fadedWhite);
				spriteBatch.DrawString(storyFont, musicText, new Vector2(391, 70), fadedBlack);
				spriteBatch.DrawString(storyFont, musicText, new Vector2(390, 69), fadedWhite);

				spriteBatch.Draw(buttonLB, new Vector2(620, 58), fadedWhite);
				spriteBatch.DrawString(storyFont, "+", new Vector2(686,70), fadedWhite);
				spriteBatch.Draw(buttonRB, new Vector2(705, 58), fadedWhite);
				spriteBatch.DrawString(storyFont, "New Game (deletes all save data)", new Vector2(781, 70), fadedBlack);
				spriteBatch.DrawString(storyFont, "New Game (deletes all save data)", new Vector2(780, 69), fadedWhite);

				if (guideIsTrial && levelIndex < 50)
				{
					spriteBatch.DrawString(storyFont, "Time-limited trial mode.  Press         to unlock the full game!", new Vector2(211, 616), fadedBlack);
					spriteBatch.DrawString(storyFont, "Time-limited trial mode.  Press         to unlock the full game!", new Vector2(210, 615), fadedWhite);
					spriteBatch.Draw(buttonX, new Vector2(638, 603), fadedWhite);
				}
			}

			// Each message shows while its timer is under its limit: 2000 ms saved, 3500 ms
			// disconnected, 5000 ms purchase refused.
			if (savedMsgTimer.TimeElapsed < 2000)
			{
				spriteBatch.DrawString(storyFont, "Game saved.", vec101by586, fadedBlack);
				spriteBatch.DrawString(storyFont, "Game saved.", vec100by585, fadedWhite);
			}
			if (notSavedMsgTimer.TimeElapsed < 3500)
			{
				spriteBatch.DrawString(storyFont, "Storage device was disconnected!  Reconnect and restart game!", vec101by586, fadedBlack);
				spriteBatch.DrawString(storyFont, "Storage device was disconnected!  Reconnect and restart game!", vec100by585, fadedWhite);
			}
			if (notAllowedTimer.TimeElapsed < 5000)
			{
				spriteBatch.DrawString(storyFont, "Your Gamertag does not have permission to purchase this title.", new Vector2( 201,121), fadedBlack);
				spriteBatch.DrawString(storyFont, "Your Gamertag does not have permission to purchase this title.", new Vector2( 200, 120), fadedWhite);
			}
			
            spriteBatch.End();
        }


        /// <summary>
        /// Shadow by drawing the text in black offset one pixel right and down, then in the given
        /// colour at the position.
        /// </summary>
        private void DrawShadowedString(SpriteFont font, string value, Vector2 position, Color color)
        {
            spriteBatch.DrawString(font, value, position + new Vector2(1.0f, 1.0f), Color.Black);
            spriteBatch.DrawString(font, value, position, color);
        }
    }
}

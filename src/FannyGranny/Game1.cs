/*
 * Hosts the game loop. It fixes the 1280x720 back buffer and camera, owns the shared services
 * (sound, snow, radial-blur shader, particle renderer, screen manager, save device) and exposes
 * them to screens through properties. Storage is driven by events: Update prompts for a device
 * once at least a second has passed, and the selected, cancelled and disconnected handlers create
 * or disable Options and HighScores and raise flags that Update uses to show a warning once. After
 * file handling is initialised, Update applies the stored music and effects volumes one time.
 * Pausing, desaturation and snow intensity are also switched here on behalf of gameplay code.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BelnoTor;
using ProjectMercury.Renderers;
using System.Xml.Serialization;
#endregion

namespace FannyGranny
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Assets listed here are loaded in LoadContent so the content manager holds them before
        /// any screen asks for them.
        /// </summary>
        static readonly string[] preloadAssets =
        {
            "gradient",
        };

        public bool isLogoFinished = false;

        private const float KEY_DELAY_TIME = 0.25f;

        private const int MIN_SNOW_AMOUNT = 1;
        private const int MAX_SNOW_AMOUNT = 6;

        public const float DEFAULT_HUD_SCALE = 0.9f;
        private const int playFieldBuffer = 40;
        public const int viewportWidth = 1280;
        public const int viewportHeight = 720;
        /// <summary>
        /// The playfield is 100 pixels larger than the viewport on each axis, and the constructor
        /// configures the camera with both sizes.
        /// </summary>
        public const int playfieldWidth = 1380;
        public const int playfieldHeight = 820;
        public const float minCameraX = 650;
        public const float minCameraY = 370;
        public const float maxCameraX = 730f;
        public const float maxCameraY = 450f;
        public const float INITIAL_DELAY_SECS = 6f;

        GraphicsDeviceManager graphics;
        private Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch;
        public MatrixTransformCamera.CameraWrapper camera = new MatrixTransformCamera.CameraWrapper();

        public GameStateManagement.ScreenManager screenManager;
        SoundManager soundManager;
        GamePlayStateManager gamePlayStateManager;

        RenderTarget2D mainRenderTarget;
        RenderTarget2D secondaryRenderTarget;

        Road theRoad;
        Snow snow;

        Options options;
        HighScores highscores;
        PlayerName playerName = new PlayerName();
        PlayerIndex playerIndex;

        EasyStorage.ISaveDevice saveDevice;    // who our save Device is
        public bool showDeviceNotSelectedScreen = false;
        public bool hasShownDeviceNotSelectedScreen = false;
        public bool removedDevice = false;
        public bool isFileHandlingInitialised = false;

        bool deviceSelectorShown = false;

        /// <summary>
        /// Seconds accumulated, while the guide is hidden, toward the single storage device prompt
        /// in Update.
        /// </summary>
        float delayCounter = 0;

        /// <summary>
        /// Desaturation value saved by SetLowColour for RestorePrevColour to put back.
        /// </summary>
        float prevDesatAmount;

        // All calls that alter the game state in some way must wait for this timer to expire first - it's there to stop
        // rapid incrementing of scores by holding down a key.
        public float keyDelayTimer = KEY_DELAY_TIME;

        protected Renderer mercuryRenderer;
        protected ShaderRadialBlur shaderRadialBlur;

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
            set { playerIndex = value; }
        }

        public float HudScale
        {
            // Falls back to 0.9 while options is still null, which lasts until a device is
            // selected or the selector is cancelled.
            get { return (options == null ? DEFAULT_HUD_SCALE : options.HudScale); }
        }

        public EasyStorage.ISaveDevice SaveDevice
        {
            get { return saveDevice; }
        }

        
        EasyStorage.SharedSaveDevice sharedSaveDevice;

        bool initialDeviceSelected = false;

        public PlayerName PlayerName
        {
            get { return playerName; }
        }

        public HighScores HighScores
        {
            get { return highscores; }
        }

     
        public Options Options
        {
            get { return options; }
        }


        public static Microsoft.Xna.Framework.GamerServices.GamerServicesComponent GamerServices
        {
            get;
            private set;
        }

        
        public Snow Snow
        {
            get { return snow; }
        }
       
        
        public Road Road
        {
            get { return theRoad; }
            set { theRoad = value; }
        }
        
        
        public ShaderRadialBlur ShaderRadialBlur
        {
            get { return shaderRadialBlur; }
            set { shaderRadialBlur = value; }
        }
    
        
        public Renderer MercuryRenderer
        {
            get { return mercuryRenderer; }
        }
        
        public RenderTarget2D MainRenderTarget
        {
            get { return mainRenderTarget; }
        }

        public RenderTarget2D SecondaryRenderTarget
        {
            get { return secondaryRenderTarget; }
        }
       
        
        public GamePlayStateManager GamePlayStateManager
        {
            get { return gamePlayStateManager; }
            set { gamePlayStateManager = value; }
        }
       
        public SoundManager SoundManager
        {
            get { return soundManager; }
        }

        private float MIN_SNOW_DELAY = 0.4f;
        private float MAX_SNOW_DELAY = 0.8f;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = viewportWidth;
            graphics.PreferredBackBufferHeight = viewportHeight;
            
            camera.CameraWidth = viewportWidth;
            camera.CameraHeight = viewportHeight;
            camera.PlayfieldWidth = playfieldWidth;
            camera.PlayfieldHeight = playfieldHeight;
            camera.Reset();

            mercuryRenderer = new SpriteBatchRenderer { GraphicsDeviceService = graphics };

            soundManager = new SoundManager(this);
            snow = new Snow(this);
            screenManager = new GameStateManagement.ScreenManager(this);

            // Add to the list of game components 
            Components.Add(screenManager);

            // logoScreenShown still holds its initial false at this point, so the logo screen is
            // always queued through the loading screen, with IsNextScreenMainMenu set.
            if (!logoScreenShown)
            {
                GameStateManagement.LogoScreen splashScreen = new GameStateManagement.LogoScreen(options, base.GraphicsDevice);
                splashScreen.LogoName = (@"images/" + "brasatia-logo");
                splashScreen.Time = 3.0f;
                splashScreen.IsNextScreenMainMenu = true;
                GameStateManagement.LoadingScreen.Load(screenManager, false, null, splashScreen);
            }

            logoScreenShown = true;
            
            EasyStorage.EasyStorageSettings.SetSupportedLanguages(EasyStorage.Language.English);
            sharedSaveDevice = new EasyStorage.SharedSaveDevice();
            
            // The shared device is kept as the ISaveDevice that Options, HighScores and the
            // options menu's Save entry work through.
            saveDevice = sharedSaveDevice;

            // Added to Components so the game drives it. The handlers below respond to the outcome
            // of its device selector.
            Components.Add(sharedSaveDevice);
            sharedSaveDevice.DeviceSelected += (s, e) => { OnDeviceSelected(s, e); };
            sharedSaveDevice.DeviceSelectorCanceled += new EventHandler<EasyStorage.SaveDeviceEventArgs>(OnDeviceSelectorCancelled);
            sharedSaveDevice.DeviceDisconnected += (s, e) => { OnDeviceDisconnected(s, e); };
       
         }

        /// <summary>
        /// Runs when a device is chosen. It marks the device as connected and builds Options and
        /// HighScores against it.
        /// </summary>
        void OnDeviceSelected(object sender, EventArgs e)
        {
            EasyStorage.SaveDevice device = (EasyStorage.SaveDevice)sender;

            device.DeviceIsConnected = true;
            device.DeviceWasConnected = true;

            initialDeviceSelected = true;

            InitialiseFileHandling();
        }

        void OnDeviceDisconnected(object sender, EasyStorage.SaveDeviceEventArgs e)
        {
            // Requests no response of its own from EasyStorage. Instead, Update shows a warning
            // through the flags set below.
            e.Response = EasyStorage.SaveDeviceEventResponse.Nothing;
            EasyStorage.SaveDevice device = (EasyStorage.SaveDevice)sender;
            device.DeviceIsConnected = false;
            device.DeviceWasConnected = false;
            showDeviceNotSelectedScreen = true;
            // Clearing this lets Update show the disconnect warning even if the not-selected
            // warning was already shown earlier.
            hasShownDeviceNotSelectedScreen = false;
            removedDevice = true;

            // The existing objects stay in memory but stop saving. Either one may still be null if
            // the selector has not yet produced a result.
            if (highscores != null)
            {
                highscores.CanSave = false;
            }

            if (options != null)
            {
                options.CanSave = false;
            }
        }

        void OnDeviceSelectorCancelled(object sender, EasyStorage.SaveDeviceEventArgs e)
        {
            e.Response = EasyStorage.SaveDeviceEventResponse.Nothing;
            showDeviceNotSelectedScreen = true;
            // Even without a device, fresh Options and HighScores are created. Saving is turned
            // off before Initialize, so screens still have objects to read.
            highscores = new HighScores();
            highscores.CanSave = false;
            highscores.Initialize(saveDevice);
            options = new Options();
            options.CanSave = false;
            options.Initialize(saveDevice);
            // Setting this releases the one-time volume setup in Update, just as the
            // selected-device path does.
            isFileHandlingInitialised = true;
        }

        private void InitialiseFileHandling()
        {
            highscores = new HighScores();
            highscores.Initialize(saveDevice);
            options = new Options();
            options.Initialize(saveDevice);
            isFileHandlingInitialised = true;
        }

        public bool IsInMainMenu()
        {
            return (gamePlayStateManager.currentState == GamePlayStateManager.GameState.InMenu);
        }

        public bool IsPaused()
        {
            if (gamePlayStateManager == null) return false;
            return ((gamePlayStateManager.currentState == GamePlayStateManager.GameState.Paused));
        }


        public void PauseGame()
        {
            // Setting the Paused state also makes Update skip sound and snow updates, because they
            // are gated on IsPaused.
            gamePlayStateManager.currentState = GamePlayStateManager.GameState.Paused;
            soundManager.PauseAllSounds();
            soundManager.PauseGameplayMusic();
        }

        public void ResumeGame()
        {
            gamePlayStateManager.currentState = GamePlayStateManager.GameState.InGame;
            soundManager.ResumeAllSounds();
            soundManager.ResumeGameplayMusic();
            // Restarting the key delay stops the press that resumed the game from also acting on
            // gameplay. At 60 frames a second, 0.25 s is about 15 frames.
            keyDelayTimer = KEY_DELAY_TIME;
        }

        public void SetFullColour()
        {
            shaderRadialBlur.DessatAmount = 1f;
        }

        public void SetLowColour()
        {
            // Only one level is remembered. Calling this twice in a row stores 0.15 as the value
            // RestorePrevColour returns to.
            prevDesatAmount = shaderRadialBlur.DessatAmount;
            shaderRadialBlur.DessatAmount = 0.15f;
        }

        public void RestorePrevColour()
        {
            shaderRadialBlur.DessatAmount = prevDesatAmount;
        }

        public void ChangeSnowLevel()
        {
            // Maps the level, over 1 to 10, onto the snow amount bounds 1 to 6. The delay bounds
            // are passed as 0.8 then 0.4, the opposite order to the amount bounds.
            float snowAmount = Util.ScaleToRange(gamePlayStateManager.Level, 1.0f, 10f, MIN_SNOW_AMOUNT, MAX_SNOW_AMOUNT);
            float snowDelay = Util.ScaleToRange(gamePlayStateManager.Level, 1.0f, 10f, MAX_SNOW_DELAY, MIN_SNOW_DELAY);

            // Snow is switched off entirely when there is no road yet or when the road's scenery
            // is not a snow type.
            if ((theRoad != null))
            {

                if (!theRoad.RoadSceneryGenerator.IsSnowSceneryType())
                {
                    snowAmount = 0;
                    snowDelay = 0;
                }
            }
            else
            {
                snowAmount = 0;
                snowDelay = 0;
            }


            snow.TriggerDelay = snowDelay;
            snow.TriggerAmount = snowAmount;
        }

        /// <summary>
        /// Shared random source, used for example by road object collections to pick object
        /// variants.
        /// </summary>
        public static Random rnd = new Random();

        protected override void Initialize()
        {
            // Created before base.Initialize because XNA's Game.Initialize calls LoadContent,
            // which loads and starts this shader.
            shaderRadialBlur = new ShaderRadialBlur(this);
            base.Initialize();

            
            // base.Initialize has already initialised the existing components by this point, so
            // this late addition has its Initialize called explicitly.
            GamerServices = new GamerServicesComponent(this);
            Components.Add(GamerServices);
            GamerServices.Initialize();

        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            foreach (string asset in preloadAssets)
            {
                Content.Load<object>(asset);
            }
            
            soundManager.LoadContent();
            mercuryRenderer.LoadContent(Content);
            // Both render targets take their size from the back buffer, which the constructor
            // requests as 1280x720.
            mainRenderTarget = new RenderTarget2D(graphics.GraphicsDevice, graphics.GraphicsDevice.PresentationParameters.BackBufferWidth, graphics.GraphicsDevice.PresentationParameters.BackBufferHeight);
            secondaryRenderTarget = new RenderTarget2D(graphics.GraphicsDevice, graphics.GraphicsDevice.PresentationParameters.BackBufferWidth, graphics.GraphicsDevice.PresentationParameters.BackBufferHeight);
            shaderRadialBlur.LoadContent();
            shaderRadialBlur.Start();
            snow.LoadContent();
        }
        
        protected override void UnloadContent()
        {
        }

        private bool initialisedSound = false;
        bool logoScreenShown = false;

        /// <summary>
        /// Seconds since start. It stops growing once it reaches INITIAL_DELAY_SECS, and
        /// StartScreen draws nothing until then.
        /// </summary>
        public float initialDrawDelay = 0;

        private void ShowDeviceNotSelectedScreen(bool isDisconnected)
        {

            // Set first so the warning is queued only once each time the flags are raised.
            hasShownDeviceNotSelectedScreen = true;
            string messageText;
            if (!isDisconnected)
            {
                messageText = "YOU HAVE NOT CHOSEN A STORAGE DEVICE.\nNO OPTIONS OR HIGH SCORES\nWILL BE SAVED FOR THIS SESSION";
            }
            else
            {
                messageText = "YOU HAVE REMOVED THE SAVE DEVICE.\nNO OPTIONS OR HIGH SCORES\nWILL BE SAVED FOR THIS SESSION";
            }
            GameStateManagement.NewMessageBoxScreen mb = new GameStateManagement.NewMessageBoxScreen(messageText, 5);
            screenManager.AddScreen(mb, null);
        }


        protected override void Update(GameTime gameTime)
        {

            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (initialDrawDelay < INITIAL_DELAY_SECS)
            {
                initialDrawDelay += elapsedTime;
            }
            
            // The prompt waits until at least 1 s has accumulated with the guide hidden.
            // deviceSelectorShown is set before prompting, so the prompt happens only once per
            // run.
            if (!deviceSelectorShown && !Guide.IsVisible)
            {
                delayCounter += elapsedTime;
                if (delayCounter >= 1f)
                {
                    deviceSelectorShown = true;
                    sharedSaveDevice.PromptForDevice();
                }
                
            }

            // The warning waits until the screen manager holds at least one screen. removedDevice
            // selects the disconnect text instead of the not-selected text.
            if (showDeviceNotSelectedScreen && !hasShownDeviceNotSelectedScreen && screenManager.GetScreens().Length > 0)
            {
                ShowDeviceNotSelectedScreen(removedDevice);
            }
           
            if (keyDelayTimer > 0)
            {
                keyDelayTimer -= elapsedTime;
            }

            // Sound and snow stay frozen while paused. Screens still update through base.Update.
            if (!IsPaused())
            {
                soundManager.Update(gameTime);
                snow.Update(gameTime);
            }
     
            // Applies the stored volumes once, after either storage path has created options.
            if (!initialisedSound && isFileHandlingInitialised)
            {
                this.SoundManager.SetMusicVolume(options.MusicVolume);
                this.SoundManager.SetSFXVolume(options.SFXVolume);
                initialisedSound = true;
            }
            
            base.Update(gameTime);
        }


        protected override void Draw(GameTime gameTime)
        {
            // Clears to black before base.Draw lets components such as the screen manager draw.
            graphics.GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}

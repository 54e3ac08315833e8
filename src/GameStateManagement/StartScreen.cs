/*
 * Shows a single Press Start entry, drawn only after the game's initial draw delay has passed.
 * Pressing it records which controller was used as the game's player, opens the main menu and
 * removes this screen. Cancelling opens the exit screen on top of this one.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MatrixTransformCamera;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The title screen shown after the logo; pressing Start opens the main menu.
    /// </summary>
    class StartScreen : MenuScreen
    {
        MatrixTransformCamera.CameraWrapper camera = new MatrixTransformCamera.CameraWrapper();

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public StartScreen(FannyGranny.Options options, GraphicsDevice graphicsDevice)
            : base("Fanny Granny's", "Great Escape")
        {

            camera.CameraWidth = FannyGranny.Game1.viewportWidth;
            camera.CameraHeight = FannyGranny.Game1.viewportHeight;
            camera.PlayfieldWidth = FannyGranny.Game1.viewportWidth;
            camera.PlayfieldHeight = FannyGranny.Game1.viewportHeight;
            camera.Reset();
            camera.Zoom = options.HudScale;

            this.CameraMatrix = camera.GetMatrix(graphicsDevice);

            this.CameraMatrix = null;

            // Sets the base-class start positions for the menu (350) and the title (150).
            startMenuY = 350;
            startTitleY = 150;

            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry("Press Start");

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += StartGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
        }

        public override void Draw(GameTime gameTime)
        {
            // Until Game1.Update has counted 6 s in initialDrawDelay, this screen draws nothing,
            // including its menu.
            if ((ScreenManager.Game as FannyGranny.Game1).initialDrawDelay < FannyGranny.Game1.INITIAL_DELAY_SECS)
            {
                return;
            }
           
            base.Draw(gameTime);
        }


        /// <summary>
        /// Event handler for when the Quit menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new QuitScreen((ScreenManager.Game as FannyGranny.Game1).Options, ScreenManager.Game.GraphicsDevice), e.PlayerIndex);
        }

        /// <summary>
        /// The controller that pressed Start becomes Game1.PlayerIndex before the main menu opens,
        /// and ExitScreen then removes this screen.
        /// </summary>
        void StartGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            (ScreenManager.Game as FannyGranny.Game1).PlayerIndex = e.PlayerIndex;
            ScreenManager.AddScreen(new MainMenuScreen((ScreenManager.Game as FannyGranny.Game1).Options , ScreenManager.Game.GraphicsDevice), e.PlayerIndex);
            ExitScreen();
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Cancelling stacks an ExitScreen without exiting this one, which stays in place
            // beneath it.
            ScreenManager.AddScreen(new ExitScreen((ScreenManager.Game as FannyGranny.Game1).Options, ScreenManager.Game.GraphicsDevice), playerIndex);
        }

        #endregion
    }
}

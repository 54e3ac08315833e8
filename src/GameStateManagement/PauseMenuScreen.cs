/*
 * Builds the pause menu with Resume Game and Quit Game entries, shown through a camera matrix
 * zoomed by the options' HUD scale. Resume and the cancel input both restore the game's previous
 * colour, resume play and close this screen. Quit opens a QuitScreen on top instead of leaving at
 * once.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    class PauseMenuScreen : MenuScreen
    {
        MatrixTransformCamera.CameraWrapper camera;
        public PauseMenuScreen(FannyGranny.Options options, Microsoft.Xna.Framework.Graphics.GraphicsDevice graphicsDevice) :
            base("Paused", String.Empty)
        {
            camera = new MatrixTransformCamera.CameraWrapper();
            camera.CameraWidth = FannyGranny.Game1.viewportWidth;
            camera.CameraHeight = FannyGranny.Game1.viewportHeight;
            camera.PlayfieldWidth = FannyGranny.Game1.viewportWidth;
            camera.PlayfieldHeight = FannyGranny.Game1.viewportHeight;
            camera.Reset();
            camera.Zoom = options.HudScale;
            this.CameraMatrix = camera.GetMatrix(graphicsDevice);

            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            // Resume and the cancel input share one handler, so both end the pause the same way.
            resumeGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(CancelMenuEntrySelected);
            quitGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(QuitGameMenuEntrySelected);

            this.MenuEntries.Add(resumeGameMenuEntry);
            this.MenuEntries.Add(quitGameMenuEntry);
        }

        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Quit pushes a QuitScreen built from the game's current Options and passes on the
            // player index that chose it.
            QuitScreen confirmQuitMessageBox = new QuitScreen((this.ScreenManager.Game as FannyGranny.Game1).Options, this.ScreenManager.Game.GraphicsDevice);
            this.ScreenManager.AddScreen(confirmQuitMessageBox, e.PlayerIndex);
        }

        /// <summary>
        /// Restores the previous colour and resumes play through Game1, then starts this screen's
        /// exit.
        /// </summary>
        void CancelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            (this.ScreenManager.Game as FannyGranny.Game1).RestorePrevColour();
            (this.ScreenManager.Game as FannyGranny.Game1).ResumeGame();
            ExitScreen();
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // The handler reads neither argument, so a null sender and null args are enough.
            CancelMenuEntrySelected(null, null);
        }

        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Hands LoadingScreen a fresh GameplayScreen and a MainMenuScreen built from the
            // game's current Options.
            LoadingScreen.Load(ScreenManager, false, null, new GameplayScreen(false), new MainMenuScreen((this.ScreenManager.Game as FannyGranny.Game1).Options, this.ScreenManager.Game.GraphicsDevice));
        }
    }
}

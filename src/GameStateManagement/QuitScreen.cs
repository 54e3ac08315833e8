/*
 * Confirmation menu offering Cancel and Quit, drawn through a camera matrix built once for a 1280
 * by 720 view scaled by the HUD scale option. Cancel closes only this screen. Quit stops the
 * gameplay music and passes a new GameplayScreen and MainMenuScreen to LoadingScreen.Load.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Screen asking the player to confirm quitting to the main menu.
    /// </summary>
    class QuitScreen : MenuScreen
    {
        #region Initialization
        MatrixTransformCamera.CameraWrapper camera;
        MenuEntry cancelMenuEntry;
        MenuEntry quitMenuEntry;

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public QuitScreen(FannyGranny.Options options, Microsoft.Xna.Framework.Graphics.GraphicsDevice graphicsDevice)
            : base("Really Quit?", "")
        {
            camera = new MatrixTransformCamera.CameraWrapper();
            camera.CameraWidth = FannyGranny.Game1.viewportWidth;
            camera.CameraHeight = FannyGranny.Game1.viewportHeight;
            camera.PlayfieldWidth = FannyGranny.Game1.viewportWidth;
            camera.PlayfieldHeight = FannyGranny.Game1.viewportHeight;
            camera.Reset();
            // HudScale is read only here, so a later change affects only a newly built screen.
            camera.Zoom = options.HudScale;


            CameraMatrix = camera.GetMatrix(graphicsDevice);



            cancelMenuEntry = new MenuEntry("Cancel");
            quitMenuEntry = new MenuEntry("Quit");


            // Cancel is added first, so it is listed above Quit.
            MenuEntries.Add(cancelMenuEntry);
            MenuEntries.Add(quitMenuEntry);


            // Hook up menu event handlers.
            cancelMenuEntry.Selected += CancelMenuEntrySelected;
            quitMenuEntry.Selected += QuitMenuEntrySelected;

        }


        #endregion

        #region Handle Input

        void CancelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }


        /// <summary>
        /// The music is stopped before loading begins; the cast expects the running game to be
        /// FannyGranny.Game1.
        /// </summary>
        void QuitMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            (ScreenManager.Game as FannyGranny.Game1).SoundManager.StopGameplayMusicAsAuthored();
            LoadingScreen.Load(ScreenManager, false, null,
                                                   new GameplayScreen(false),
                new MainMenuScreen((this.ScreenManager.Game as FannyGranny.Game1).Options, this.ScreenManager.Game.GraphicsDevice));
        }


        #endregion


    }
}

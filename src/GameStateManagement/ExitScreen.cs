/*
 * Confirmation menu shown before quitting: choosing Cancel closes the menu through the inherited
 * ExitScreen, and choosing Exit ends the game. The constructor builds a camera the size of the
 * viewport, zoomed by the HUD scale option, and stores its matrix in CameraMatrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MatrixTransformCamera;

namespace GameStateManagement
{
	/// <summary>
	/// Asks the player to confirm leaving the game,
	/// giving the options to cancel or exit.
	/// </summary>
	internal class ExitScreen : MenuScreen
	{
        CameraWrapper camera;

		MenuEntry exitMenuEntry;
        MenuEntry cancelMenuEntry;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ExitScreen(FannyGranny.Options options, GraphicsDevice graphicsDevice)
		: base("Really Exit?", "")
		{
            camera = new CameraWrapper();
            camera.CameraWidth = FannyGranny.Game1.viewportWidth;
            camera.CameraHeight = FannyGranny.Game1.viewportHeight;
            camera.PlayfieldWidth = FannyGranny.Game1.viewportWidth;
            camera.PlayfieldHeight = FannyGranny.Game1.viewportHeight;
            camera.Reset();
            camera.Zoom = options.HudScale;

            // The matrix is computed once here, so a HudScale change made while this screen is
            // open does not affect it.
            CameraMatrix = camera.GetMatrix(graphicsDevice);

         
            cancelMenuEntry = new MenuEntry("Cancel");
			exitMenuEntry = new MenuEntry("Exit");

            // Entries are added Cancel first, so Cancel is the first entry in MenuEntries.
            MenuEntries.Add(cancelMenuEntry);
			MenuEntries.Add(exitMenuEntry);

            cancelMenuEntry.Selected += CancelMenuEntrySelected;
			exitMenuEntry.Selected += ExitMenuEntrySelected;
		}

        private void CancelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }

		/// <summary>
		/// Event handler for when the Exit Game menu entry is selected.
		/// </summary>
		void ExitMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			// Ends the whole game rather than returning to an earlier screen.
			ScreenManager.Game.Exit();
		}
	}
}

/*
 * Menu screen that shows one instructions image above a single Back entry, which closes the screen
 * through OnCancel. The camera matrix is built once in the constructor from the options' HUD scale
 * and is used to draw the image. LoadContent loads the image named by LogoName, so a different
 * name must be set before then. Each Update recentres the image and slides it sideways by the
 * transition amount before the base menu update runs.
 */
namespace GameStateManagement
{
	using System;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using FannyGranny;
	using MatrixTransformCamera;

	internal class HowToPlayScreen : MenuScreen
	{
		private float scale = 0.85f;
		private Texture2D logo;
		private string logoName = "images/howtoplay";

		#region properties
		private bool isNextScreenMainMenu = false;
		public bool IsNextScreenMainMenu
		{
			get { return isNextScreenMainMenu; }
			set { isNextScreenMainMenu = value; }
		}

		public string LogoName
		{
			get { return logoName; }
			set { logoName = value; }
		}
		#endregion

		private CameraWrapper camera;
		private Options options;
		private GraphicsDevice graphicsDevice;

		public HowToPlayScreen(Options options, GraphicsDevice graphicsDevice)
			: base("", "")
		{
			this.options = options;
			this.graphicsDevice = graphicsDevice;

			camera = new CameraWrapper();
			camera.CameraWidth = Game1.viewportWidth;
			camera.CameraHeight = Game1.viewportHeight;
			camera.PlayfieldWidth = Game1.viewportWidth;
			camera.PlayfieldHeight = Game1.viewportHeight;
			camera.Reset();

			camera.Zoom = options.HudScale;
			CameraMatrix = camera.GetMatrix(graphicsDevice);

			// Menu entries, here just Back, start near the bottom at y 660.
			this.startMenuY = 660;

			MenuEntry backMenuEntry = new MenuEntry("Back");
			MenuEntries.Add(backMenuEntry);
			backMenuEntry.Selected += OnCancel;
		}

		#region position
		private Vector2 position;

		/// <summary>
		/// Centres the scaled image horizontally at the top of the device viewport. It needs logo
		/// loaded and ScreenManager set, so it is first called from LoadContent.
		/// </summary>
		private void CalculateStartPosition()
		{
			//width of the viewport/rendering area
			Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;
			Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

			position = new Vector2((viewportSize.X - (logo.Width * scale)) / 2, 0);
		}
		#endregion

		public override void LoadContent()
		{
			base.LoadContent();

			logo = ScreenManager.Game.Content.Load<Texture2D>(logoName);
			CalculateStartPosition();
		}

		#region Update and Draw
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			CalculateStartPosition();

			// Squared offset: at 0.5 the image moves 0.25 × 256 = 64 units left during
			// TransitionOn, or 0.25 × 512 = 128 right in any other state. Recentring first keeps
			// the offsets from piling up across frames.
			float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

			if (ScreenState == ScreenState.TransitionOn)
				position -= new Vector2(transitionOffset * 256, 0);
			else
				position += new Vector2(transitionOffset * 512, 0);

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		public override void Draw(GameTime gameTime)
		{
			// The image fades with the screen's transition alpha.
			Color color = Color.White * TransitionAlpha;

			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
			spriteBatch.Begin(SpriteSortMode.Deferred,
					BlendState.AlphaBlend,
					SamplerState.LinearClamp,
					DepthStencilState.None,
					RasterizerState.CullCounterClockwise,
					null, CameraMatrix.Value);

			spriteBatch.Draw(logo, position, null, color, 0, Vector2.Zero,
						scale, SpriteEffects.None, 0);

			spriteBatch.End();

			base.Draw(gameTime);
		}
		#endregion
	}
}

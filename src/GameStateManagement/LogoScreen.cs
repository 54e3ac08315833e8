/*
 * Shows a logo texture centred on screen for a set number of seconds and ignores input. Callers
 * set LogoName before LoadContent and Time before the first Update; the countdown pauses while the
 * Guide is visible. When it reaches zero, EndScreen runs once. If IsNextScreenMainMenu is set,
 * EndScreen loads a gameplay screen together with the start screen through LoadingScreen and marks
 * the logo as finished on the game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FannyGranny;

namespace GameStateManagement
{
	internal class LogoScreen : MenuScreen
	{
        #region Fields
		Texture2D logo;
		float time;
        float scale = 1.0f;
        string logoName;
        bool isNextScreenMainMenu;
        /// <summary>
        /// Guards EndScreen so it runs only once, since time stays at or below zero on every later
        /// Update.
        /// </summary>
        bool isFinished;
        Options options;
        GraphicsDevice graphicsDevice;
        #endregion

        #region Properties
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

        /// <summary>
        /// Seconds left to show the logo; if it is left at 0, the screen ends on its first Update.
        /// </summary>
        public float Time
        {
            get { return time; }
            set { time = value; }
        }
        #endregion

        #region Initialization

		public LogoScreen(FannyGranny.Options options, GraphicsDevice graphicsDevice)
		: base("logo", "")
		{
            this.options = options;
            this.graphicsDevice = graphicsDevice;
		}

        #endregion

        #region Methods
        public void EndScreen()
        {
            isFinished = true;
            if (IsNextScreenMainMenu)
            {
                // When IsNextScreenMainMenu is false, only isFinished is set here and no other
                // screen is loaded.
                LoadingScreen.Load(ScreenManager, false, null, new GameplayScreen(false), new StartScreen(((Game1)ScreenManager.Game).Options, ((Game1)ScreenManager.Game).GraphicsDevice));
                ((Game1)ScreenManager.Game).isLogoFinished = true;
            }
        }

        #endregion


		#region Handle Input

		public override void LoadContent()
		{
            base.LoadContent();
			logo = ScreenManager.Game.Content.Load<Texture2D>(logoName);
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus,  bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			float elapsedSecs = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (time <= 0.0f && !isFinished)
            {
                EndScreen();
            }
            else
            {
                if (!Guide.IsVisible)
                {
                    time -= elapsedSecs;
                }
            }
		}

		public override void Draw(GameTime gameTime)
		{
			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport view = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(view.Width, view.Height);
            // scale is fixed at 1, so this centres the texture at its own size.
            Vector2 logoPosition = new Vector2((viewportSize.X - logo.Width * scale) / 2.0f, (viewportSize.Y - logo.Height * scale) / 2.0f);

            spriteBatch.Begin();

            spriteBatch.Draw(logo, logoPosition, Color.White);

            spriteBatch.End();

            // Lerp with an amount of 0 returns its first argument, so fade is 1 − TransitionAlpha;
            // for example, TransitionAlpha 0.25 gives 0.75.
            float fade = MathHelper.Lerp(1.0f - TransitionAlpha, 1.0f, 0.0f);
            ScreenManager.FadeBackBufferToBlack(fade);
		}

		/// <summary>
		/// Left empty, so no key or button can skip the logo.
		/// </summary>
		public override void HandleInput(InputState input, GameTime gameTime)
		{
         
		}

		#endregion
	}
}

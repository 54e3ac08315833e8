using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FannyGranny
{
    /// <summary>
    /// Shown when the game throws at start: a window of its own that shows the exception until it
    /// is closed.
    /// </summary>
    public class ExceptionGame : Game
    {
        private readonly Exception exception;
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private SpriteFont font;

        public ExceptionGame(Exception exception)
        {
            this.exception = exception;
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = Game1.viewportWidth;
            graphics.PreferredBackBufferHeight = Game1.viewportHeight;
            Content.RootDirectory = "Content";
            Window.Title = "Error: " + exception.Message;
            Console.Error.WriteLine(exception);

            // The failed game's GL context waits in MonoGame's list of contexts to delete, but its
            // window is already gone, and deleting it then crashes the driver: it is dropped.
            ((List<IntPtr>)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Content.Load<SpriteFont>("fonts/Pericles12");
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.DarkBlue);
            spriteBatch.Begin();
            spriteBatch.DrawString(font, "The game stopped with an error:", new Vector2(20, 20), Color.Yellow);
            spriteBatch.DrawString(font, exception.ToString(), new Vector2(20, 60), Color.White);
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}

/*
 * Measures and displays frames per second. Draw counts each drawn frame. Once more than a second
 * of game time has gathered, Update publishes that count and restarts it, so the shown figure is
 * up to a second old. LoadContent has to run before Draw.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    public class FrameRateCounter
    {
        static StringBuilder sbFPS = new StringBuilder(20);
        
        ContentManager content;
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;

        int frameRate = 0;
        int frameCounter = 0;
        TimeSpan elapsedTime = TimeSpan.Zero;

        Game theGame;

        public FrameRateCounter(Game game)
        {
            theGame = game;
        }

        public virtual void LoadContent()
        {
            spriteBatch = new SpriteBatch(theGame.GraphicsDevice);
            spriteFont = theGame.Content.Load<SpriteFont>("menufont");
        }

        public virtual void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;

            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                // Subtracting one second instead of zeroing keeps the leftover time, so later
                // one-second windows stay aligned.
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }

        public virtual void Draw(GameTime gameTime)
        {
            // Counting in Draw measures rendered frames, which can differ from the number of
            // Update calls.
            frameCounter++;
			// The static builder is cleared and refilled each frame instead of a new string being
			// built.
			sbFPS.Remove(0, sbFPS.Length);
			sbFPS.ConcatFormat("fps: {0}", frameRate);

            spriteBatch.Begin();
            spriteBatch.DrawString(spriteFont, sbFPS, new Vector2(700, 20), Color.White);
            spriteBatch.End();
        }
    }
}

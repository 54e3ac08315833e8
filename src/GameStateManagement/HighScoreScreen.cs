/*
 * Shows the ten main-game high scores as a table of player, level and score, with each row's
 * difficulty drawn in small black text beside its level. LoadContent fetches the score data and
 * fonts, then lays out the columns. Update recomputes that layout every frame, slides the columns
 * with the screen transition and steps a colour offset on a timer. Draw renders headings and rows
 * through the camera matrix built in the constructor. All numeric and formatted text passes
 * through one shared StringBuilder that the SetString helpers overwrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.Text;

using FannyGranny;

namespace GameStateManagement
{
	class HighScoreScreen : MenuScreen
	{
        const int colHeadingXOffset = 180;
        const int numHighScores = 10;
        const int paddingHighScores = 5;

        /// <summary>
        /// Seconds between colour steps (0.155), counted down in Update.
        /// </summary>
        const float timeCycleFontColour = 155f / 1000f;

        MatrixTransformCamera.CameraWrapper camera;
        FannyGranny.Options options;

        SpriteFont fontColHeading;
        string[] arrHeadings = { "PLAYER", "LEVEL", "SCORE" };
        /// <summary>
        /// In XNA, multiplying a Color by a float scales every channel, alpha included, and clamps
        /// each at 255.
        /// </summary>
        static Microsoft.Xna.Framework.Color[] arrFontColours = { Color.Red * 3f, Color.Yellow * 3f, Color.Orange * 3f, Color.Green * 3f, new Color(255, 215, 0), new Color(0, 255, 127), Color.Cyan, Color.Magenta, new Color(255, 20, 147) };//Gold = 255, 215, 0  SpringGreen = 0, 255, 127
        int numHighscoreFonts = arrFontColours.Length;
        /// <summary>
        /// Starts at the full period, so the first colour step comes one period after the screen
        /// appears.
        /// </summary>
        float currentTimeCycleFontColour = timeCycleFontColour;
        float playerPosX;
        float levelPosX;
        float scorePosX;
        float heightColHeadingFont;
        float fontScale = 0.5f;
        Vector2 posStartHighScores;
        FannyGranny.HighScores.HighScoreData currentHighScores;
        SpriteFont fontHighScores;
        SpriteFont fontLevel;
        /// <summary>
        /// Added to each row index to pick that row's colour; Update keeps it in 0..7.
        /// </summary>
        int fontColourOffset = 0; 

		public HighScoreScreen(FannyGranny.Options options, GraphicsDevice graphicsDevice)
			: base("High Scores", "")
		{
            this.options = options;
			camera = new MatrixTransformCamera.CameraWrapper();
			// Draws in a fixed 1280x720 space zoomed by HudScale; in the code shown, only this
			// constructor sets CameraMatrix.
			camera.CameraWidth = Game1.viewportWidth;
			camera.CameraHeight = Game1.viewportHeight;
			camera.PlayfieldWidth = Game1.viewportWidth;
			camera.PlayfieldHeight = Game1.viewportHeight;
			camera.Reset();
            camera.Zoom = options.HudScale;
            CameraMatrix = camera.GetMatrix(graphicsDevice);

            MenuEntry backMenuEntry = new MenuEntry("Back");
            startMenuY = 640;
            MenuEntries.Add(backMenuEntry);
            // Choosing Back runs the same OnCancel handler as a cancel input.
            backMenuEntry.Selected += OnCancel;
           
		}

        /// <summary>
        /// Each overload empties the shared buffer first, so it replaces the previous text; the
        /// buffer must be drawn before the next SetString call.
        /// </summary>
        private void SetString(int val)
        {
            sbBuffer.Remove(0, sbBuffer.Length);
            sbBuffer.Concat(val);
        }
        private void SetString(string s)
        {
            sbBuffer.Remove(0, sbBuffer.Length);
            sbBuffer.Insert(0, s);
        }
        private void SetString(string strFormat, int val)
        {
            sbBuffer.Remove(0, sbBuffer.Length);
            sbBuffer.ConcatFormat<int>(strFormat, val);
        }
        private void SetString(string strFormat, string val)
        {
            sbBuffer.Remove(0, sbBuffer.Length);
            sbBuffer.ConcatFormat<string>(strFormat, val);
        }

        private void ClearString()
        {
            sbBuffer.Remove(0, sbBuffer.Length);
        }

        /// <summary>
        /// Static, so every instance shares this one scratch buffer.
        /// </summary>
        static StringBuilder sbBuffer = new StringBuilder(50);

        private void CalculateHighScoresStartPositions()
        {
            // The row height is the height of a single "W" at row scale.
            Vector2 fontSize = fontHighScores.MeasureString("W")*fontScale;
            heightColHeadingFont = fontSize.Y;

            Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width,viewport.Height);
            // Ten rows plus the heading row, each one row height plus 5 of padding; e.g. a row
            // height of 20 gives 25 * 11 = 275.
            float totalTableHeight = (heightColHeadingFont + paddingHighScores) * (numHighScores + 1f);

            // Centres the table vertically in the device viewport; e.g. 720 high and 275 tall
            // gives a start Y of 222.5.
            posStartHighScores = new Vector2(colHeadingXOffset, (viewportSize.Y - totalTableHeight)/2f);

            float x = posStartHighScores.X;
            playerPosX = x;

            // Fixed "W" widths set the columns, so the layout never depends on the actual names or
            // numbers: level starts 15 W's past player, score 8 more W's after that.
            fontSize = fontHighScores.MeasureString("WWWWWWWWWWWWWWW") * fontScale; // 15 chars
            x+=fontSize.X;
            levelPosX = x;

            fontSize = fontHighScores.MeasureString("WWWWWWWW") * fontScale; // 8 chars
            x+=fontSize.X;
            scorePosX = x;        }
        


        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            // Draw reads indices 0..9 of this table's PlayerName, Level, Score and Difficulty
            // arrays, so each needs at least ten entries.
            currentHighScores = ((FannyGranny.Game1)ScreenManager.Game).HighScores.mainGameHighScores;
            fontColHeading = ScreenManager.Game.Content.Load<SpriteFont>("fonts/plump_white_small");
            fontHighScores = ScreenManager.Game.Content.Load<SpriteFont>("fonts/plump_white_small");
            fontLevel = ScreenManager.Game.Content.Load<SpriteFont>("fonts\\Pericles12");

            // Must come after the font loads, because it measures fontHighScores.
            CalculateHighScoresStartPositions();
            
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullCounterClockwise, null, CameraMatrix.Value);
            
            // Headings are drawn at scale 0.7, 10 units below the table start.
            float yPos = posStartHighScores.Y + 10;
            
            Color tint = Color.White * TransitionAlpha;

            // Draw header info
            // Draw headings
            spriteBatch.DrawString(fontColHeading, arrHeadings[0], new Vector2(playerPosX,yPos) , tint, 0, Vector2.Zero, fontScale + 0.2f, SpriteEffects.None, 0);
            spriteBatch.DrawString(fontColHeading, arrHeadings[1], new Vector2(levelPosX, yPos), tint, 0, Vector2.Zero, fontScale + 0.2f, SpriteEffects.None, 0);
            spriteBatch.DrawString(fontColHeading, arrHeadings[2], new Vector2(scorePosX, yPos), tint, 0, Vector2.Zero, fontScale + 0.2f, SpriteEffects.None, 0);

            yPos += paddingHighScores + heightColHeadingFont + 10;

            // Keeps the first row's Y so the difficulty pass can walk the same rows again.
            float y = yPos;
            
            

            // Draw score table
            int maxDigits = -1;
            for (int i=0; i<numHighScores; i++)
            {
                // Shifts the palette by the offset; e.g. row 8 with offset 2 uses (8 + 2) % 9 = 1,
                // the yellow entry.
                tint = arrFontColours[(i + fontColourOffset) % numHighscoreFonts] * TransitionAlpha;
                spriteBatch.DrawString(fontHighScores, currentHighScores.PlayerName[i], new Vector2(playerPosX, yPos), tint, 0, Vector2.Zero, fontScale, SpriteEffects.None, 0);
                SetString(currentHighScores.Level[i]);
                spriteBatch.DrawString(fontHighScores, sbBuffer, new Vector2(levelPosX, yPos), tint, 0, Vector2.Zero, fontScale, SpriteEffects.None, 0);
                // Records the longest level text, so the difficulty labels can clear every level
                // number.
                int len = sbBuffer.Length;

                if (len > maxDigits)
                {
                    maxDigits = len;
                }

                SetString(currentHighScores.Score[i]);
                spriteBatch.DrawString(fontHighScores, sbBuffer, new Vector2(scorePosX, yPos), tint, 0, Vector2.Zero, fontScale, SpriteEffects.None, 0);
                yPos += paddingHighScores + heightColHeadingFont;
            }
            ClearString();
            // Fills the buffer with one "0" per digit of the longest level; e.g. levels 9 and 14
            // give "00", whose measured width moves every difficulty label just past the level
            // column.
            for (int i = 0; i < maxDigits; i++)
            {
                sbBuffer.Insert(i, "0");
            }
            Vector2 fontSize = fontHighScores.MeasureString(sbBuffer) * fontScale;

            yPos = y;
            for (int i = 0; i < numHighScores; i++)
            {
                // The smaller font at 0.75 scale is nudged 12 units down.
                Vector2 pos = new Vector2(levelPosX + fontSize.X, yPos + 12);
                SetString("({0})", currentHighScores.Difficulty[i]);
                spriteBatch.DrawString(fontLevel, sbBuffer, pos, Color.Black * TransitionAlpha, 0, Vector2.Zero, 0.75f, SpriteEffects.None, 0);
                yPos += paddingHighScores + heightColHeadingFont;
            }
            spriteBatch.End();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            currentTimeCycleFontColour -= elapsed;
            // Takes at most one step per frame, even when elapsed exceeds the period; leftover
            // time is dropped.
            if (currentTimeCycleFontColour <= 0)
            {
                currentTimeCycleFontColour = timeCycleFontColour;
                // The modulus is 8, not 9, so the offset cycles 0..7.
                fontColourOffset = (++fontColourOffset) % (numHighscoreFonts - 1);
            }
            // Rebuilding the positions from scratch every frame drops the previous frame's slide,
            // so the shifts below never accumulate.
            CalculateHighScoresStartPositions();

            // shuffle position of the text based on current Transition position
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
            {
                playerPosX -= transitionOffset * 256;
                levelPosX -= transitionOffset * 256;
                scorePosX -= transitionOffset * 256;
            }
            else
            {
                playerPosX += transitionOffset * 512;
                levelPosX += transitionOffset * 512;
                scorePosX += transitionOffset * 512;
            }

            // Base update runs after the column shift, so the positions are already set before the
            // base class handles this frame.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }



    }
}

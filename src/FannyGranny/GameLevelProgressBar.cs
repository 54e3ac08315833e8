/*
 * Draws a level-progress bar inside its frame at the bottom-left of the screen and, when asked,
 * pulses both up and down in size a fixed number of times. SetLogicalValue turns a raw value into
 * the fraction Val. Draw crops the bar texture to that fraction. Update advances the pulse and
 * recomputes Pos each frame. LoadContent must run before Draw, Update or the size properties,
 * because they all read the textures it loads.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace FannyGranny
{
    /// <summary>
    /// Displays the player's progress through the current level as a horizontal bar inside a frame.
    /// </summary>
    public class GameLevelProgressBar
    {
        /// <summary>
        /// Fill fraction read by Draw: 0 draws no bar and 1 draws the full texture width.
        /// SetLogicalValue stores rawValue / MaxLogicalValue here.
        /// </summary>
        public float Val { get; set; }
        public float Zoom { get; set; }
        public Vector2 Pos { get; set; }
        /// <summary>
        /// Divisor for SetLogicalValue; set it to a non-zero value before that call, since a zero
        /// divisor makes the fraction infinite or NaN.
        /// </summary>
        public float MaxLogicalValue { get; set; }

        /// <summary>
        /// These sizes read the loaded textures, so they are valid only after LoadContent.
        /// </summary>
        public int BarWidth { get { return textureBar.Width; } }
        public int BarHeight { get { return textureBar.Height; } }
        public int FrameWidth { get { return textureFrame.Width; } }
        public int FrameHeight { get { return textureFrame.Height; } }

        private const int OFFSET_X = 4;

        private Texture2D textureBar;
        private Texture2D textureFrame;
        private Game1 theGame;

        /// <summary>
        /// Pulse state: direction, whether a pulse is running, current scale, time into the current
        /// half-pulse, and the number of finished up-and-down cycles.
        /// </summary>
        private bool isScaleUp = true;
        private bool isScaling = false;
        private float currentScale = startScale;
        private float currentScaleTime = 0f;
        private const float scaleTime = 0.1f;
        private const float startScale = 0.8f;
        private const float endScale = 1.85f;
        private const int NUM_ZOOMS_PER_LEVEL = 3;
        private int numScales = 0;

        public GameLevelProgressBar(Game1 theGame)
        {
            this.theGame = theGame;
            Zoom = 1.0f;
            Val = 0f;
        }

        public void StartScaling()
        {
            isScaling = true;
        }

        public void SetLogicalValue(float v)
        {
            // For example, with MaxLogicalValue 50, SetLogicalValue(20) gives Val 0.4.
            Val = v/MaxLogicalValue;
        }

        /// <summary>
        /// Loads any needed content.
        /// </summary>
        public virtual void LoadContent()
        {
            textureBar = theGame.Content.Load<Texture2D>("images/level_progress_bar");
            textureFrame = theGame.Content.Load<Texture2D>("images/level_progress_frame");
        }

        /// <summary>
        /// Draw the progress bar to the screen.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Draw.</param>
        /// <param name="spriteBatch">SpriteBatch object for batch drawing.</param>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // sprite source
            Rectangle destinationRect = new Rectangle(0, 0, (int)(textureBar.Width * Val), textureBar.Height);
            
            // destination
            Rectangle rect = new Rectangle((int)(Pos.X), (int)(Pos.Y), (int)(textureBar.Width*Val*currentScale), (int)(textureBar.Height*currentScale));

            // The bar is cut to Val of its width and scaled by currentScale, while the frame is
            // drawn whole at the same position and scale. For example, a 200-pixel bar at Val 0.5
            // and scale 0.8 shows its left 100 source pixels in 80 screen pixels.
            spriteBatch.Draw(textureBar, rect, destinationRect, Color.White);
            spriteBatch.Draw(textureFrame, Pos, null, Color.White, 0f, Vector2.Zero, currentScale, SpriteEffects.None, 0f);
        }
        
        /// <summary>
        /// Update the progress bar.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Update.</param>
        public virtual void Update(GameTime gameTime)
        {
            float elapsed = (float)(gameTime.ElapsedGameTime.TotalSeconds);
            if (isScaling)
            {
                if (isScaleUp)
                {
                    // The lerp uses the time from before this frame is added, so the first frame
                    // of each half-pulse sits exactly at its starting scale. A ratio above 1
                    // carries the scale past its target, and the clamp below catches that.
                    currentScale = MathHelper.Lerp(startScale, endScale, currentScaleTime/scaleTime);
                }
                else
                {
                    currentScale = MathHelper.Lerp(endScale, startScale, currentScaleTime/scaleTime);
                }
                currentScaleTime += elapsed;
                if (isScaleUp)
                {
                    // At 1/60 s per update, the scale reaches 1.85 after about seven updates and
                    // then turns back down.
                    if (currentScale >= endScale)
                    {
                        currentScale = endScale;
                        isScaleUp = false;
                        currentScaleTime = 0f;
                    }
                }
                else if (currentScale <= startScale)
                {
                    currentScale = startScale;
                    isScaleUp = true;
                    currentScaleTime = 0f;
                    ++numScales;
                    // After three up-and-down cycles the pulse stops and the counter resets, so
                    // the next StartScaling gives three more.
                    if (numScales >= NUM_ZOOMS_PER_LEVEL)
                    {
                        isScaling = false;
                        currentScale = startScale;
                        numScales = 0;
                    }
                }
            }
            if (isScaling)
            {
                // While pulsing, the frame's scaled height is subtracted, so its bottom edge stays
                // 3 pixels above the viewport bottom as it grows. Otherwise the unscaled frame
                // height is used.
                Pos = new Vector2(OFFSET_X, Game1.viewportHeight - FrameHeight * currentScale - 3);
            }
            else
            {
                Pos = new Vector2(OFFSET_X, Game1.viewportHeight - FrameHeight - 3);
            }
        }
    }
}

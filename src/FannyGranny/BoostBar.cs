/*
 * Draws and animates a boost meter anchored to the bottom-right of the viewport. Val holds the
 * fill fraction from 0 to 1 and changes through Increment and Decrement, which clamp it and set or
 * clear the full flag. Update has to run before Draw each frame: it recomputes Pos, advances a
 * colour cycle and, while the bar is full and scaling is allowed, pulses the scale. Draw then
 * crops the bar and text textures to Val and, when full, tints the text and applies the pulse.
 * LoadContent has to be called before Draw or before any size property is read.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    public class BoostBar
    {
        private const int OFFSET_X = 4;
        private const int OFFSET_BAR_X = 2;
        private const int OFFSET_BAR_Y = 2;

        /// <summary>
        /// Step for the parameterless Increment and Decrement; filling from empty takes roughly 100
        /// calls.
        /// </summary>
        private const float INCREMENT = 0.01f;

        private Texture2D textureBar;
        private Texture2D textureFrame;
        private Texture2D textureText;

        private Game1 theGame;

        public float Val { get; set; }
        public float Zoom { get; set; }
        public Vector2 Pos { get; set; }

        //Colours
        private float colTime = 0.25f;
        /// <summary>
        /// Seconds spent so far blending from the current colour toward the next; each step of the
        /// white, yellow, red cycle takes colTime (0.25 s).
        /// </summary>
        private float colCurrentTime = 0.0f;
        private Color[] arrColours = new Color[3] { Color.White, Color.Yellow, Color.Red };
        private Color currentTextColour;
        private int currentColourIndex = 0;
        private int nextColourIndex = 1;

        //Scale
        private float scaleTime = 0.25f;
        /// <summary>
        /// Progress in seconds through the current half of the pulse, which swings the scale from
        /// 1.0 to 1.25 and back over scaleTime each way.
        /// </summary>
        private float currentScaleTime = 0.0f;
        private float startScale = 1.0f;
        private float endScale = 1.25f;
        private bool isScaleUp = true;
        private float currentScale = 1.0f;

        private bool isFull = false;

        public bool IsFull
        {
            get { return isFull; }
        }

        public int BarWidth
        {
            get { return textureBar.Width; }
        }

        public int BarHeight
        {
            get { return textureBar.Height; }
        }

        public int FrameWidth
        {
            get { return textureFrame.Width; }
        }
        public int FrameHeight
        {
            get { return textureFrame.Height; }
        }

        public BoostBar(Game1 theGame)
        {
            this.theGame = theGame;
            Zoom = 1.0f;
            Val = 0.0f;
        }

        public void Increment()
        {
            Val += INCREMENT;
            // Clamping keeps Val at most 1, so the cropped source width never exceeds the texture;
            // only reaching 1 marks the bar as full.
            if (Val >= 1.0f)
            {
                Val = 1.0f;
                isFull = true;
            }
        }

        public void Increment(float x)
        {
            Val += x;
            if (Val >= 1.0f)
            {
                Val = 1.0f;
                isFull = true;
            }
        }


        public void Decrement(float x)
        {
            Val -= x;
            if (Val <= 0.0f)
            {
                Val = 0.0f;
            }
            // Any decrement, even by zero, clears the full flag, which stops the pulse and the
            // tint.
            isFull = false;
        }

        public void Decrement()
        {
            Val -= INCREMENT;
            if (Val <= 0.0f)
            {
                Val = 0.0f;
            }
            isFull = false;
        }

        private void IncColourIndex()
        {
            // Wraps through the three colours 0→1, 1→2, 2→0, with the next index always one ahead,
            // so red blends back into white.
            currentColourIndex = (currentColourIndex + 1) % arrColours.Length;
            nextColourIndex = (currentColourIndex + 1) % arrColours.Length;
        }

        public virtual void LoadContent()
        {
            textureBar = theGame.Content.Load<Texture2D>("images/boost_bar");
            textureText = theGame.Content.Load<Texture2D>("images/boost_bar_text");
            textureFrame = theGame.Content.Load<Texture2D>("images/boost_bar_frame");
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, bool allowScaling)
        {
            // The source width is the texture width times Val, truncated; with a 200-pixel bar and
            // Val 0.37, only the leftmost 74 pixels are drawn.
            Rectangle sourceRect = new Rectangle(0, 0, (int)(textureBar.Width * Val), textureBar.Height);
            Rectangle destRect;

            if (isFull && allowScaling == true)
            {
                // The destination uses the same cropped width multiplied by currentScale and keeps
                // its top-left corner fixed, so the bar grows right and down.
                destRect = new Rectangle((int)(Pos.X + OFFSET_BAR_X), (int)(Pos.Y + OFFSET_BAR_Y), (int)(textureBar.Width * Val * currentScale), (int)(textureBar.Height * currentScale));
            }
            else
            {
                destRect = new Rectangle((int)(Pos.X + OFFSET_BAR_X), (int)(Pos.Y + OFFSET_BAR_Y), (int)(textureBar.Width * Val), textureBar.Height);
            }

            spriteBatch.Draw(textureBar, destRect, sourceRect, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0);

            Color tempColour = Color.White;

            if (isFull)
            {
                tempColour = currentTextColour;
            }

            spriteBatch.Draw(textureText, destRect, sourceRect, tempColour, 0, Vector2.Zero, SpriteEffects.None, 0);

            if (isFull == true)
            {
                // scale up the frame
                if (allowScaling == true)
                {
                    spriteBatch.Draw(textureFrame, Pos, null, Color.White, 0.0f, Vector2.Zero, currentScale, SpriteEffects.None, 0.0f);
                }
                else
                {
                    spriteBatch.Draw(textureFrame, Pos, Color.White);
                }
            }
            else
            {
                spriteBatch.Draw(textureFrame, Pos, Color.White);
            }
        }

        public virtual void Update(GameTime gameTime, bool allowScaling)
        {
            float elapsedSecs = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (isFull)
            {
                //Scaling code
                if (allowScaling == true)
                {
                    if (isScaleUp == true)
                    {
                        // The interpolation uses the time reached by the previous frame, and the
                        // time advances afterwards, so the scale lags by one frame.
                        currentScale = MathHelper.Lerp(startScale, endScale, currentScaleTime / scaleTime);
                    }
                    else
                    {
                        currentScale = MathHelper.Lerp(endScale, startScale, currentScaleTime / scaleTime);
                    }

                    currentScaleTime += elapsedSecs;

                    if (isScaleUp == true)
                    {
                        // Once the fraction passes 1 the Lerp overshoots endScale; the clamp snaps
                        // it back and reverses direction.
                        if (currentScale >= endScale)
                        {
                            currentScale = endScale;
                            isScaleUp = false;
                            currentScaleTime = 0.0f;
                        }
                    }
                    else
                    {
                        if (currentScale <= startScale)
                        {
                            currentScale = startScale;
                            isScaleUp = true;
                            currentScaleTime = 0.0f;
                        }
                    }
                }
            }

            if (isFull && allowScaling != false)
            {
                // Shifts the bar left and up by the scaled sizes so it stays on screen. For
                // example, an 800×480 viewport, a 200-pixel bar, a 40-pixel frame height and scale
                // 1.25 give Pos (546, 430).
                Pos = new Vector2(Game1.viewportWidth - BarWidth * currentScale - OFFSET_X, Game1.viewportHeight - FrameHeight * currentScale);
            }
            else
            {
                Pos = new Vector2(Game1.viewportWidth - BarWidth - OFFSET_X, Game1.viewportHeight - FrameHeight);
            }

            Color tempCol1 = arrColours[currentColourIndex];
            Color tempCol2 = arrColours[nextColourIndex];

            // The colour cycle runs on every Update whether or not the bar is full, so the tint is
            // already mid-cycle when the bar fills; halfway from white to yellow, blue is 127.5.
            float tempRed = MathHelper.Lerp(tempCol1.R, tempCol2.R, colCurrentTime / colTime);
            float tempGreen = MathHelper.Lerp(tempCol1.G, tempCol2.G, colCurrentTime / colTime);
            float tempBlue = MathHelper.Lerp(tempCol1.B, tempCol2.B, colCurrentTime / colTime);

            // This Vector3 constructor takes components from 0 to 1, hence the division by 255.
            currentTextColour = new Color(new Vector3(tempRed / 255.0f, tempGreen / 255.0f, tempBlue / 255.0f));

            colCurrentTime += elapsedSecs;
            if (colCurrentTime >= colTime)
            {
                colCurrentTime = 0.0f;
                IncColourIndex();
            }
        }
    }
}

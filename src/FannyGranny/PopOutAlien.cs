/*
 * Shows a short in-game reaction: an alien slides in from a random screen corner, a speech bubble
 * with a message fades in, holds, then fades out while the alien slides back out. Start picks the
 * message, corner, flips and positions, and Update advances a four-state machine (ComingOn,
 * SpeechAppearing, SpeechOn, GoingOff) using per-frame elapsed seconds. The state methods share
 * the elapsed-time fields and reset them on each transition, so each phase times itself from zero.
 * LoadContent must run before Start, Update or Draw, because it creates the sprites they use. With
 * the current constants one run lasts about 0.1 + 0.4 + 1.5 + 0.5 = 2.5 seconds.
 */
using System;
using BelnoTor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FannyGranny
{
    /// <summary>
    /// Only one pop-out can run at a time: Start returns early while active, and Update and Draw do
    /// nothing once the run ends.
    /// </summary>
    public class PopOutAlien
    {
        #region Fields
        // data
        private const int animateSpeed = 20;

        /// <summary>
        /// Seconds to slide from the start point to the end point. Both slide times are fractions
        /// of a second, so frame timing decides where the last step lands.
        /// </summary>
        private const float moveTimeOn = 0.1f;
        private const float moveTimeOff = 0.5f; // the time to move off screen in seconds
        /// <summary>
        /// Seconds the bubble stays fully visible before the alien slides out.
        /// </summary>
        private const float pauseForSpeechTime = 1.5f;

        // textures
        private Texture2D alienTexture;
        private Texture2D speechBubbleTexture;

        // sprites
        private AutomatedSprite alienSprite;
        private AutomatedSprite speechBubbleSprite;
        /// <summary>
        /// Draws the message text through a SpriteFont rather than a texture; its Text and alpha
        /// are set in Start and faded with the bubble.
        /// </summary>
        private AutomatedSprite fontSprite;

        private SpriteFont speechFont;

        private Rectangle clientRect;
        private Game1 theGame;
        /// <summary>
        /// Timer shared by fade-in and fade-out. It is reset to zero when each fade completes, so
        /// GoingOff begins its fade-out from zero.
        /// </summary>
        private float bubbleFadeTimeElapsed;
        /// <summary>
        /// Counts time in the SpeechOn state only.
        /// </summary>
        private float pauseForSpeechTimeElapsed;

        // the start positions for each screen edge and side
        private Vector2 bottomLeftStart;
        private Vector2 bottomRightStart;
        private Vector2 topLeftStart;
        private Vector2 topRightStart;

        // the end positions for each screen edge and side
        private Vector2 bottomLeftEnd;
        private Vector2 bottomRightEnd;
        private Vector2 topLeftEnd;
        private Vector2 topRightEnd;
        /// <summary>
        /// Alien position worked out by the slide updates and copied to the sprite each frame.
        /// </summary>
        private Vector2 currentPos;
        /// <summary>
        /// Shared by the slide-in and slide-out. It is cleared when ComingOn ends so the slide-out
        /// starts from zero.
        /// </summary>
        private float moveTimeElapsed;

        /// <summary>
        /// Applied to the alien sprite and used in every position sum, so 153 by 186 frames take up
        /// 122.4 by 148.8 pixels.
        /// </summary>
        private const float scale = 0.8f;

        /// <summary>
        /// One generator per instance, reused for both the message and the corner choice.
        /// </summary>
        private Random rnd = new Random();

        enum eDirection
        {
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight
        };

        private Point alienFrameSize = new Point(153, 186);
        private Point bubbleFramesize = new Point(165, 124);
        private eDirection direction = eDirection.BottomRight;
        private float bubbleFadeTime = 0.4f;    // seconds
        /// <summary>
        /// Picked at random when Start gets no message. One entry appears several times, so it is
        /// drawn more often than any other, and Start plays an extra sound when it comes up.
        /// </summary>
        private String[] messages = { "AWESOME!", "CRAIG DAVID", "COOL!", "INNIT!", "EXTREME!", "NICE!", "FANDABBY!", "GRRRREEEAT!", "WICKED!",
            "SMUG!", "ARGH!", "PUKKA!", "Yay!", "SHOW OFF!", "RESPECT!", "LUCKY!", "SICK!", "OOERR MISSUS!", "IST GUT JA?", "Shweeet!", 
            "OOH MATRON!", "CALM IT!", "CRAIG DAVID", "SLICK!", "JEEEZ!", "YEAH RIGHT!", "JAMMY!", "COR BLIMEY!", "HAPPY DAYS!", "SUPERB!",
            "OOOH I SAY!", "MEGA!", "RIPPER!", "CHOICE!", "SPIFFING!", "MARVELOUS!", "CAPITAL!", "NEAT!", "YER MUM!", "CRAIG DAVID", "PRECIOUS!",
            "STERLING!", "STUPENDOUS!", "SOUND!", "WONDERFUL!", "PURE!", "GENIUS!", "ALL GOOD!", "ALRIGHTY!", "CRAIG DAVID", "AMPED!", "BEASTLY!",
            "BONKERS!", "BONZA!", "BOSS!", "CRACKIN'!", "CRUICIAL!", "DA BOMB!", "CRAIG DAVID", "FAR OUT!", "FEARCE!", "FILTHY!", "GOLDEN!", "GRAVY!",
            "CRAIG DAVID", "HARDCORE!", "SHOCKER!", "KEWL!", "KICKASS!", "LUSH!", "MASSIVE!", "MINT!", "NIFTY!", "OMG!", "OWNAGE!", "PEACHY!", "CRAIG DAVID",
            "PHAT!", "PIMPTACULAR", "RADICAL!", "RAW!", "SAFE!", "SLAMMIN'!", "SMOOTH!", "STELLAR!", "SWELL!", "CRAIG DAVID", "TASTY!", "TIGHT!" };
        /// <summary>
        /// Only stores references. Sprites and textures don't exist until LoadContent runs.
        /// </summary>
        public PopOutAlien(Rectangle clientRect, Game1 theGame)
        {
            this.theGame = theGame;
            this.clientRect = clientRect;
            direction = eDirection.BottomRight;
        }
        private String GetRandomMessage()
        {
            // Next(n) returns 0 to n-1, so every index is valid for a non-empty array.
            int index = rnd.Next(messages.Length);
            return messages[index];
        }
        /// <summary>
        /// Columns by rows of frames in the alien sheet (ten frames), passed to the alien sprite in
        /// LoadContent.
        /// </summary>
        private Point alienSheetSize = new Point(5, 2);

        /// <summary>
        /// Puts the text inside the bubble. It centres the measured text across the 165-pixel
        /// bubble frame and then nudges it for the flip. For example, text 85 pixels wide gives
        /// (165 - 85) / 2 = 40, so at BottomLeft it sits 50 pixels in and 40 down. It needs
        /// fontSprite.Text and direction to be set first.
        /// </summary>
        private void CalculateFontPosition(Vector2 speechPos)
        {
            Vector2 stringPos = Vector2.Zero;
            Vector2 stringSize = speechFont.MeasureString(fontSprite.Text);
            switch (direction)
            {
                case eDirection.BottomLeft:
                    stringPos.X = speechPos.X + (bubbleFramesize.X - stringSize.X) / 2f + 10f;
                    stringPos.Y = speechPos.Y + 40f;
                    break;
                case eDirection.BottomRight:
                    stringPos.X = speechPos.X + (bubbleFramesize.X - stringSize.X) / 2f -4f;
                    stringPos.Y = speechPos.Y + 40f;
                    break;
                // Top bubbles are flipped vertically, so the text sits 60 pixels down rather than
                // 40.
                case eDirection.TopLeft:
                    stringPos.X = speechPos.X + (bubbleFramesize.X - stringSize.X) / 2f + 10f;
                    stringPos.Y = speechPos.Y + 60f;
                    break;
                case eDirection.TopRight:
                    stringPos.X = speechPos.X + (bubbleFramesize.X - stringSize.X) / 2f - 4f;
                    stringPos.Y = speechPos.Y + 60f;
                    break;
            }
            fontSprite.Position = stringPos;
        }
        /// <summary>
        /// A null msg picks a random message. The call is ignored while a run is in progress, so a
        /// second trigger does not restart the animation.
        /// </summary>
        public void Start(String msg, bool playSound)
        {
            if (isActive)
            {
                return;
            }
            Vector2 speechPos = Vector2.Zero;
            // Parks the bubble, text and alien off screen and fully transparent before the new
            // layout is set, so nothing from the last run shows in between.
            speechBubbleSprite.Position = new Vector2(-1000, -1000);
            speechBubbleSprite.SetAlpha(0);
            fontSprite.Position = new Vector2(-1000, -1000);
            if (msg == null)
            {
                fontSprite.Text = GetRandomMessage();
            }
            else
            {
                fontSprite.Text = msg;
            }
            // This sound plays whether or not playSound is true.
            if (fontSprite.Text == "CRAIG DAVID")
            {
                theGame.SoundManager.PlayCraigDavidSound();
            }
            fontSprite.SetAlpha(0);
            alienSprite.Position = new Vector2(-1000, -1000);
 
            // Both timers are cleared here as well as on completion, so a new run always starts
            // its slide from zero.
            IsActive = true;
            moveTimeElapsed = 0f;
            pauseForSpeechTimeElapsed = 0f;
            // Picks the corner, then rebuilds the start and end points from the current viewport
            // size. The switch below needs both.
            CalcRandomScreenSide();
            CalcStartAndEndpositions();
            // decide which screen edge we're popping up from, and where the speech bubble should go
            switch (direction)
            {
                case eDirection.BottomLeft:
                    alienSprite.SpriteEffects = SpriteEffects.FlipHorizontally;
                    currentPos = bottomLeftStart;
                    // The bubble sits to the right of the alien's end point: 0 + 153 * 0.8 - 20 =
                    // 102.4, and 50 pixels above the alien's top edge.
                    speechPos.X = bottomLeftEnd.X + (alienFrameSize.X * scale) - 20f;
                    speechPos.Y = bottomLeftEnd.Y-50f;
                    speechBubbleSprite.SpriteEffects = SpriteEffects.None;
                    break;
                case eDirection.BottomRight:
                    alienSprite.SpriteEffects = SpriteEffects.None;
                    currentPos = bottomRightStart;
                    // On the right side the bubble sits to the left of the alien, a scaled bubble
                    // width (132) plus 20 pixels left of its end X.
                    speechPos.X = bottomRightEnd.X - (bubbleFramesize.X*scale) - 20f;
                    speechPos.Y = bottomRightEnd.Y-50f;
                    speechBubbleSprite.SpriteEffects = SpriteEffects.FlipHorizontally;
                    break;
                case eDirection.TopLeft:
                    alienSprite.SpriteEffects = SpriteEffects.FlipVertically | SpriteEffects.FlipHorizontally;
                    currentPos = topLeftStart;
                    speechPos.X = topLeftEnd.X + (alienFrameSize.X*scale) - 20f;
                    // On the top edges the bubble sits 50 pixels below the alien's end Y instead
                    // of above it.
                    speechPos.Y = topLeftEnd.Y+50f;
                    speechBubbleSprite.SpriteEffects= SpriteEffects.FlipVertically;
                    break;
                case eDirection.TopRight:
                    alienSprite.SpriteEffects = SpriteEffects.FlipVertically;
                    speechPos.X = topRightEnd.X - (bubbleFramesize.X * scale) - 20f;
                    speechPos.Y = topRightEnd.Y+50f;
                    speechBubbleSprite.SpriteEffects = SpriteEffects.FlipVertically|SpriteEffects.FlipHorizontally;
                    break;
            }
            speechBubbleSprite.Position = speechPos;
            CalculateFontPosition(speechPos);
            // Always restarts the state machine at the slide-in, whatever state the last run
            // finished in.
            currentState = eState.ComingOn;
            if (playSound)
            {
		        theGame.SoundManager.PlayPopOutAlienSound();
            }
        }
        private float GetFullWidth()
        {
            return (alienFrameSize.X * scale) + bubbleFramesize.X;
        }
        /// <summary>
        /// Next(4) gives 0 to 3, so each corner has even odds. The default branch would keep the
        /// last direction.
        /// </summary>
        private void CalcRandomScreenSide()
        {
            int dir = rnd.Next(4);
            switch (dir)
            {
                default:
                    break;
                case 0:
                    direction = eDirection.BottomLeft;
                    break;
                case 1:
                    direction = eDirection.BottomRight;
                    break;
                case 2:
                    direction = eDirection.TopLeft;
                    break;
                case 3:
                    direction = eDirection.TopRight;
                    break;
            }
        }
        /// <summary>
        /// Loads the alien sheet, the one-frame bubble and the font, and builds the three sprites.
        /// Call it once before the first Start.
        /// </summary>
        public void LoadContent()
        {
            alienTexture = theGame.Content.Load<Texture2D>("images\\popoutalien");
            alienSprite = new AutomatedSprite(alienTexture, 
                                            Vector2.Zero, 
                                            alienFrameSize, 
                                            0, 
                                            new Point(0, 0), 
                                            alienSheetSize, 
                                            Vector2.Zero,
                                            animateSpeed, 
                                            null, 
                                            0);
            alienSprite.LayerDepth = 0f;
            // The alien's frame cycling is timed by its sprite; these settings feed that
            // animation, which Update advances every active frame.
            alienSprite.PauseAnimateTime = 0.5f;
            alienSprite.Scale = scale;
            speechBubbleTexture = theGame.Content.Load<Texture2D>("images\\speechbubble");
            speechBubbleSprite = new AutomatedSprite(speechBubbleTexture, 
                                            Vector2.Zero, 
                                            bubbleFramesize, 
                                            0, 
                                            new Point(0, 0), 
                                            new Point(1, 1), 
                                            Vector2.Zero, 
                                            0, 
                                            null, 
                                            0);
            speechBubbleSprite.LayerDepth = 0f;
            speechFont = theGame.Content.Load<SpriteFont>("fonts\\Pericles12");
            fontSprite = new AutomatedSprite(null, 
                                            Vector2.Zero, 
                                            new Point(0, 0), 
                                            0, 
                                            new Point(0, 0), 
                                            new Point(0, 0), 
                                            Vector2.Zero, 
                                            0, 
                                            null, 
                                            0);
            fontSprite.SpriteFont = speechFont;
            fontSprite.Colour = Color.Black;
        }
        private bool isActive;
        /// <summary>
        /// Private wrapper over isActive. Update and Draw read the field, and Start and
        /// UpdateGoingOff set it through this property.
        /// </summary>
        private bool IsActive { get { return isActive; } set { isActive = value; } }
        /// <summary>
        /// Reads the viewport on every Start, so a change of screen size is picked up on the next
        /// run. With an 800 by 600 viewport, the bottom-left start is (-122.4, 748.8), fully below
        /// the screen, and its end is (0, 451.2), with the whole scaled alien just above the bottom
        /// edge. Right-side ends sit one scaled width in from the right edge, and top ends sit at Y
        /// 0.
        /// </summary>
        private void CalcStartAndEndpositions()
        {
            Viewport viewport = theGame.GraphicsDevice.Viewport;
            Vector2 displayArea = new Vector2(viewport.Width, viewport.Height);
            bottomLeftStart = new Vector2(-(alienFrameSize.X*scale), displayArea.Y + (alienFrameSize.Y*scale));
            bottomLeftEnd = new Vector2(0f, displayArea.Y - (alienFrameSize.Y*scale));
            bottomRightStart = new Vector2(displayArea.X + (alienFrameSize.X*scale), displayArea.Y + (alienFrameSize.Y*scale));
            bottomRightEnd = new Vector2(displayArea.X - (alienFrameSize.X*scale), displayArea.Y - (alienFrameSize.Y*scale));
            topLeftStart = new Vector2(-(alienFrameSize.X*scale), -(alienFrameSize.X*scale));
            topLeftEnd = new Vector2(0f,0f);
            topRightStart = new Vector2(displayArea.X + (alienFrameSize.X*scale), -(alienFrameSize.X*scale));
            topRightEnd = new Vector2(displayArea.X - (alienFrameSize.X*scale), 0f);
        }
        enum eState
        {
            ComingOn,
            SpeechAppearing,
            SpeechOn,
            GoingOff
        }
        private eState currentState = eState.ComingOn;
        /// <summary>
        /// Runs one state step, then advances the alien's frame animation. Both are skipped while
        /// inactive.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (!isActive)
            {
                return;
            }
            switch (currentState)
            {
                case eState.ComingOn:
                    UpdateComingOn(gameTime);
                    break;
                case eState.SpeechAppearing:
                    UpdateSpeechAppearing(gameTime);
                    break;
                case eState.SpeechOn:
                    UpdatePausingForSpeech(gameTime);
                    break;
                case eState.GoingOff:
                    UpdateGoingOff(gameTime);
                    break;
            }
            alienSprite.Update(gameTime, clientRect);
        }
        private void UpdateSpeechAppearing(GameTime gameTime)
        {
            float timeElapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            bubbleFadeTimeElapsed += timeElapsed;
            // Fade-in ramps alpha from 0 to 255 over bubbleFadeTime; at 0.2s of 0.4s the alpha is
            // about 127. The last step can pass bubbleFadeTime, so the ratio stops at 1.
            speechBubbleSprite.SetAlpha((Byte)MathHelper.Lerp(0f, 255f, Math.Min(1f, bubbleFadeTimeElapsed / bubbleFadeTime)));
            fontSprite.SetAlpha((Byte)MathHelper.Lerp(0f, 255f, Math.Min(1f, bubbleFadeTimeElapsed / bubbleFadeTime)));
            if (bubbleFadeTimeElapsed >= bubbleFadeTime)
            {
                bubbleFadeTimeElapsed = 0f;
                currentState = eState.SpeechOn;
            }
        }
        /// <summary>
        /// Only counts time. The bubble and text stay at full alpha from the fade-in until GoingOff
        /// starts fading them.
        /// </summary>
        private void UpdatePausingForSpeech(GameTime gameTime)
        {
            float timeElapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            pauseForSpeechTimeElapsed += timeElapsed;
            if (pauseForSpeechTimeElapsed >= pauseForSpeechTime)
            {
                pauseForSpeechTimeElapsed = 0f;
                currentState = eState.GoingOff;
            }
        }
        /// <summary>
        /// Slides from the end point back to the start point over moveTimeOff while fading the
        /// bubble and text out over bubbleFadeTime. The run ends only when both timers finish, so
        /// the 0.5-second slide decides the length. SmoothStep clamps its amount to 0..1, so frames
        /// past the limit hold the start point.
        /// </summary>
        private void UpdateGoingOff(GameTime gameTime)
        {
            float timeElapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            moveTimeElapsed += timeElapsed;
            switch (direction)
            {
                case eDirection.BottomLeft:
                    currentPos.X = MathHelper.SmoothStep(bottomLeftEnd.X, bottomLeftStart.X, (float)(moveTimeElapsed / moveTimeOff));
                    currentPos.Y = MathHelper.SmoothStep(bottomLeftEnd.Y, bottomLeftStart.Y, (float)(moveTimeElapsed / moveTimeOff));
                    break;
                case eDirection.BottomRight:
                    currentPos.X = MathHelper.SmoothStep(bottomRightEnd.X, bottomRightStart.X, (float)(moveTimeElapsed / moveTimeOff));
                    currentPos.Y = MathHelper.SmoothStep(bottomRightEnd.Y, bottomRightStart.Y, (float)(moveTimeElapsed / moveTimeOff));
                    break;
                case eDirection.TopLeft:
                    currentPos.X = MathHelper.SmoothStep(topLeftEnd.X, topLeftStart.X, (float)(moveTimeElapsed / moveTimeOff));
                    currentPos.Y = MathHelper.SmoothStep(topLeftEnd.Y, topLeftStart.Y, (float)(moveTimeElapsed / moveTimeOff));
                    break;
                case eDirection.TopRight:
                    currentPos.X = MathHelper.SmoothStep(topRightEnd.X, topRightStart.X, (float)(moveTimeElapsed / moveTimeOff));
                    currentPos.Y = MathHelper.SmoothStep(topRightEnd.Y, topRightStart.Y, (float)(moveTimeElapsed / moveTimeOff));
                    break;
            }
            alienSprite.Position = currentPos;
            bubbleFadeTimeElapsed += timeElapsed;
		    // The ratio is at most 1 inside this branch, so the Lerp stays in byte range. At 0.1 s
		    // the alpha is 255 * 0.75 = 191 after truncation.
		    if (bubbleFadeTimeElapsed <= bubbleFadeTime)
            {
                fontSprite.SetAlpha((Byte)MathHelper.Lerp(255f,0f,bubbleFadeTimeElapsed/bubbleFadeTime));
                speechBubbleSprite.SetAlpha((Byte)MathHelper.Lerp(255f, 0f, bubbleFadeTimeElapsed / bubbleFadeTime));
            }
		    else
		    {
                fontSprite.SetAlpha(0);
                speechBubbleSprite.SetAlpha(0);
		    }
            if (moveTimeElapsed >= moveTimeOff && bubbleFadeTimeElapsed >= bubbleFadeTime)
            {
                bubbleFadeTimeElapsed = 0f;
                moveTimeElapsed = 0f;
                IsActive = false;
            }
        }
        /// <summary>
        /// Eases the alien from the start point to the end point. At 0.05 s of 0.1 the SmoothStep
        /// amount is 0.5, so bottom-left X is halfway, -61.2. Overshoot past 1 is clamped, and the
        /// state then moves on with the alien resting at its end point.
        /// </summary>
        private void UpdateComingOn(GameTime gameTime)
        {
            float timeElapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            moveTimeElapsed += timeElapsed;
            switch (direction)
            {
                case eDirection.BottomLeft:
                    currentPos.X = MathHelper.SmoothStep(bottomLeftStart.X, bottomLeftEnd.X, (float)(moveTimeElapsed / moveTimeOn));
                    currentPos.Y = MathHelper.SmoothStep(bottomLeftStart.Y, bottomLeftEnd.Y, (float)(moveTimeElapsed / moveTimeOn));
                    break;
                case eDirection.BottomRight:
                    currentPos.X = MathHelper.SmoothStep(bottomRightStart.X, bottomRightEnd.X, (float)(moveTimeElapsed / moveTimeOn));
                    currentPos.Y = MathHelper.SmoothStep(bottomRightStart.Y, bottomRightEnd.Y, (float)(moveTimeElapsed / moveTimeOn));
                    break;
                case eDirection.TopLeft:
                    currentPos.X = MathHelper.SmoothStep(topLeftStart.X, topLeftEnd.X, (float)(moveTimeElapsed / moveTimeOn));
                    currentPos.Y = MathHelper.SmoothStep(topLeftStart.Y, topLeftEnd.Y, (float)(moveTimeElapsed / moveTimeOn));
                    break;
                case eDirection.TopRight:
                    currentPos.X = MathHelper.SmoothStep(topRightStart.X, topRightEnd.X, (float)(moveTimeElapsed / moveTimeOn));
                    currentPos.Y = MathHelper.SmoothStep(topRightStart.Y, topRightEnd.Y, (float)(moveTimeElapsed / moveTimeOn));
                    break;
            }
            alienSprite.Position = currentPos;
            if (moveTimeElapsed >= moveTimeOn)
            {
                moveTimeElapsed = 0f;
                currentState = eState.SpeechAppearing;
            }
        }
        /// <summary>
        /// Draws the alien, then the bubble, then the text, so the text follows the bubble. While
        /// the bubble alpha is 0, these calls draw nothing visible.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!isActive)
            {
                return;
            }
            alienSprite.Draw(gameTime, spriteBatch);
            speechBubbleSprite.Draw(gameTime, spriteBatch);
            fontSprite.Draw(gameTime, spriteBatch);
        }
        #endregion
    }
}

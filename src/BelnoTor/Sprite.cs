using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelnoTor
{
    /// <summary>
    /// Used as a base class for automated sprites in the game such as enemies. Encapsulates sprite sheet image with
    /// the concepts of moving and animating. Also has concepts such as movement speed (speed), collision box and other
    /// elements you need when you want to add an enemy etc.
    /// </summary>
    public abstract class Sprite
    {
        #region member variables
        public Point origin = Point.Zero;
        public Vector2 positionWorld;

        protected const int defaultMillisecondsPerFrame = 16; // 16ms == 60fps
        protected int updateCounter;        // update count (since the loop started)

        protected float originalScale = 1.0f;
        protected float scale = 1.0f;
        float shadowRotationRadians;
        float shadowOffsetX;
        float shadowOffsetY;

        Color colour = Color.White;
        protected Color colourOrig = Color.White;  // Note: ONLY use RGB   Alpha handled separately!

        /// <summary>The origin of the sprite when rotation is applied.</summary>
        Vector2 rotationOrigin = Vector2.Zero;

        /// <summary>SpriteFont. If this is not null it is drawn instead of the image.</summary>
        SpriteFont spriteFont;

        /// <summary>String displayed if spriteFont is not Null. This sprite is not then drawn.</summary>
        string text;

        /// <summary>The StringBuilder used if spriteFont is not Null. This sprite is not then drawn.</summary>
        StringBuilder textBuilder;

        /// <summary>Actual image being displayed. Encapsulates sprite sheets.</summary>
        Texture2D textureImage;

        protected Vector2 position;      // position on the screen of current image frame
        protected Point frameSize;        // dimensions of *individual* frame (e.g. 32 x 32)
        int collisionOffset;    // smaller than image, bounding box for sprite

        int collisionOffsetXscale;    // smaller than image, bounding box for sprite

        /// <summary>
        /// int 1,1 would mean 2nd x frame and 2nd y frame for an x and y of 3 each
        /// </summary>
        Point currentFrame;

        /// <summary>
        /// x and y is how many frames horizontally and vertically.
        /// normally would be 3,4 for north, south, east, west images
        /// but 2 x 3 would be 2 frames horizontally and three
        /// frames vertically.
        /// </summary>
        Point sheetSize;

        int timeSinceLastFrame = 0;          // Milliseconds since last update
        int millisecondsPerFrame;            // How long to stay on each frame?

        protected Vector2 speed;         // Pixels to move per second
        Vector2 originalSpeed;

        /// <summary>
        /// 0.0f is frontmost (draw last). 1.0f is backmost (draw first). When two sprites have
        /// the same value the sprite drawn first is frontmost. (1.0 - 0.0) = back to front.
        /// </summary>
        float layerDepth;

        string id;

        /// <summary>
        /// In many cases we may not want to test against the id so set a numID when the Sprite is constructed to
        /// save having to get the id in order to test string values.
        /// </summary>
        int numID;

        float rotation;

        SpriteEffects spriteEffects;

        /// <summary>
        /// Optionally you can add a pause between animations, in this way a sprite could look like it had blinked.
        /// The 'blink' stays on the last frame of the animation.
        /// </summary>
        float pauseAnimateTime;
        float currentAnimatePausedTime;
        bool isAnimatePaused;

        float maxY;
        float segY;
        float yAdjustment;

        float shadowZoomX = 1.0f;
        float shadowZoomY = 1.0f;
        static Color shadowColour = Color.Black * 0.25f;

        Rectangle? shadowSourceRect = null;
        bool forceShadow;
        bool forceNoShadow;
        #endregion
        #region properties

        public abstract Vector2 direction { get; }
        /// <summary>
        /// How many points the user gets for killing this object. This way it can be tracked
        /// and calculated later by PowerUp and Sound scoring voice bytes Difficulty rating
        /// etc. Passed to GetPointsForObjectKillObject in ScoreCalculator. Set when initialising
        /// the Sprite. 
        /// </summary>
        public int scoreValue { get; protected set; }

        public bool ForceShadow
        {
            get { return forceShadow; }
            set { forceShadow = value; }
        }

        public bool ForceNoShadow
        {
            get { return forceNoShadow; }
            set { forceNoShadow = value; }
        }

        /// <summary>
        /// If not null the source rectangle of the shadow image - if this is Null the whole image is used to draw the shadow.
        /// </summary>
        public Rectangle? ShadowSourceRect
        {
            get { return shadowSourceRect; }
            set { shadowSourceRect = value; }
        }
        public float ShadowOffsetY
        {
            get { return shadowOffsetY; }
            set { shadowOffsetY = value; }
        }
        public float ShadowOffsetX
        {
            get { return shadowOffsetX; }
            set { shadowOffsetX = value; }
        }
        public float ShadowZoomX
        {
            get { return shadowZoomX; }
            set { shadowZoomX = value; }
        }
        public float ShadowZoomY
        {
            get { return shadowZoomY; }
            set { shadowZoomY = value; }
        }
        public float ShadowRotationRadians
        {
            get { return shadowRotationRadians; }
            set 
            {
                shadowRotationRadians = value; 
            }
        }
        public float YAdjustment
        {
            get { return yAdjustment; }
            set { yAdjustment = value; }
        }
        /// <summary>
        /// The sprite will only be drawn up to this point. Used to animate cars coming up from trenches etc.
        /// There is no reason this value cannot be bigger than the Y at the bottom of the sprite.
        /// </summary>
        public float SegY
        {
            get { return segY; }
            set { segY = value; }
        }
        /// <summary>
        /// The sprite will be drawn only up to this Y co-ordinate, either this or the bottom of the image. If this is zero
        /// the entire image is drawn. We set it to zero after this point is reached, so that the sprite moves down the screen
        /// normally from that point.
        /// </summary>
        public float MaxY
        {
            get { return maxY; }
            set { maxY = value; }
        }
        /// <summary>
        /// Optional, used to keep track of a sprite internally. Set to zero on construction.
        /// </summary>
        public int NumID
        {
            get { return numID; }
            set { numID = value; }
        }

        /// <summary>
        /// Pause animation after animating all frames. Time is in seconds.
        /// </summary>
        public float PauseAnimateTime{set{pauseAnimateTime=value;}}

        public SpriteEffects SpriteEffects
        {
            set { spriteEffects = value; }
        }

        /// <summary>
        /// Counter which increases each frame, useful for limiting sprite creation for example.
        /// </summary>
        public int UpdateCounter
        {
            get { return updateCounter; }
            set { updateCounter = value; }
        }


        /// <summary>
        /// Gets or sets scale. 1.0f = no scaling.
        /// </summary>
        public float Scale
        {
            get { return scale; }
            set
            {
                scale = value;
                // Keeps the scaled collision inset in step with scale; the truncation means an
                // offset of 5 at scale 0.5 gives 2, not 2.5.
                collisionOffsetXscale = (int)(collisionOffset * scale);
            }
        }
        /// <summary>
        /// Gets or sets the millisecondsPerFrame - how long the sprite stays on each frame.
        /// </summary>
        public int AnimateSpeed
        {
            get { return millisecondsPerFrame; }
            set { millisecondsPerFrame = value; }
        }

        /// <summary>
        /// Get or set in degrees. theSprite.Rotation = 90;  //setting
        /// </summary>
        public float Rotation
        {
            // Stored in radians; the getter rounds the degrees up, so 89.2 reads back as 90.
            get { return (float)Math.Ceiling(MathHelper.ToDegrees(rotation)); }
            set { rotation = MathHelper.ToRadians(value); }
        }
        public Vector2 RotationOrigin
        {
            get { return rotationOrigin; }
            set { rotationOrigin = value; }
        }
        public void SetRotationOriginMiddle()
        {
            rotationOrigin = MiddleRelative;
        }
        public Vector2 MiddleRelative
        {
            get { return new Vector2(Width / 2, Height / 2); }
        }
        public Vector2 Middle
        {
            get { return new Vector2(Position.X + Width / 2, Position.Y + Height / 2); }
        }

        /// <summary>
        /// The ID of this sprite so we can identify it against other
        /// sprite types. If this string is null and then Id is requested
        /// the type of this object is returned as a string.
        /// </summary>
        public string Id
        {
            get
            {
                if (id == null)
                    return this.GetType().Name;
                else
                    return id;
            }
            set
            {
                id = value;
            }
        }
        public Color Colour
        {
            get { return colour; }
            set 
            { 
                colour = value;
                // Also sets the colour that Show and SetAlpha return to. ColourAlphaOnly below
                // changes only the drawn colour.
                colourOrig = value;
            }
        }

        public Color ColourAlphaOnly
        {
            set
            {
                colour = value;
            }
        }

        public Vector2 Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        public SpriteFont SpriteFont
        {
            get { return spriteFont; }
            set { spriteFont = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public StringBuilder TextBuilder
        {
            get { return textBuilder; }
            set { textBuilder = value; }
        }

        public int AminateSpeed
        {
            get { return millisecondsPerFrame; }
            set { millisecondsPerFrame = value; }
        }

        /// <summary>
        /// The sprite sheet image this sprite draws from.
        /// </summary>
        public Texture2D Texture
        {
            get { return textureImage; }
        }

        /// <summary>
        /// Closer to zero is closer to the front and thus the sprite will appear over the top
        /// of a sprite whose layerDepth is closer to 1.0
        /// Set default to 1.0f
        /// </summary>
        public float LayerDepth
        {
            get { return layerDepth; }
            set { layerDepth = value; }
        }
        public Point CurrentFramePoint
        {
            get { return currentFrame; }
        }

        /// <summary>
        /// Note:  (CurrentFrame.X + CurrentFrame.Y * sheetSize.X)
        /// e.g., 1,1 on a sheet with X=4 would be 'frame' 5
        /// </summary>
        public int CurrentFrame
        {
            get
            {
                // Row-major index: on a sheet with X=4, frame 1,1 is 1 + 1*4 = 5.
                return (currentFrame.X + currentFrame.Y * sheetSize.X);
            }
            set
            {
                // Splits a linear frame index back into column and row; on a sheet 4 wide, 5 gives
                // X=1, Y=1. A sheetSize.X of zero throws DivideByZeroException.
                int cy = value / sheetSize.X; 	// Truncated to y
                int cx = (value) % (sheetSize.X);
                currentFrame.X = cx;
                currentFrame.Y = cy;
            }
        }

        public Point SheetSize
        {
            get { return sheetSize; }
        }

        public int NumberOfFrames
        {
            get { return sheetSize.X * sheetSize.Y; }
        }

        public float Width
        {
            get { return frameSize.X; }
        }

        public float WidthScaled
        {
            get { return frameSize.X * scale; }
        }
        /// <summary>
        /// Height of sprite in pixels. This is not the height of sprite sheet, only of a single animation frame.
        /// </summary>
        public float Height
        {
            get { return frameSize.Y; }
        }

        public float HeightScaled
        {
            get { return frameSize.Y * scale; }
        }
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        #endregion
        #region public methods

        /// <summary>
        /// Modifies speed by a factor of (1 * modifier)
        /// </summary>
        /// <param name="modifier">The percentage modifier downwards. e.g., 8f means all speed values are modified * 8</param>
        public void ModifySpeed(float modifier)
        {
            speed *= modifier;
        }
        /// <summary>
        /// Returns to the last pro-rata'd speed i.e., if it is set at 8 and then we use 'ModifySpeed' 
        /// to modify the pro-rata value then this method returns it to 8.
        /// </summary>
        public void ResetSpeed()
        {
            speed = originalSpeed;
        }
        public void ModifyScale(float modifier)
        {
            scale *= modifier;
            collisionOffsetXscale = (int)(collisionOffset * scale);
        }
        public void ResetScale()
        {
            scale = originalScale;
            collisionOffsetXscale = (int)(collisionOffset * scale);
        }
        public void ResetScale(float scale)
        {
            this.scale = scale;
            collisionOffsetXscale = (int)(collisionOffset * scale);
        }
        /// <summary>
        /// Hide the sprite i.e., set it's alpha level to 0 by using existing RGB and setting A (alpha) to zero.
        /// </summary>
        public void Hide()
        {
            // Keeps RGB and zeroes alpha only; Show restores the whole colour from colourOrig.
            this.colour = new Color((int)colour.R, (int)colour.G, (int)colour.B, 0);
        }
        /// <summary>
        /// Show this sprite - returns to it's original RGB values taken from Colours.Black etc.
        /// </summary>
        public void Show()
        {
            colour = colourOrig;
        }
        /// <summary>
        /// Tests if the sprite has any RGB left. If it does the sprite hasn't been hidden using
        /// Hide() or by changing it's alpha using SetAlpha() to a low value.
        /// </summary>
        /// <returns>True if any shade of the sprite's RGB is above zero.</returns>
        public bool IsVisible()
        {
            // Tests RGB only, not alpha: Hide keeps RGB, so a hidden non-black sprite still
            // reports visible, and a black sprite never does.
            return colour.R + colour.G + colour.B > 0;
        }

        /// <summary>
        /// Stroke the alpha of the sprite. Alpha can be zero, in which case it's the same as Hide() i.e.,
        /// the image is invisible.
        /// </summary>
        /// <param name="alpha">Alpha value 0-255 where 0 is clear and 255 is totally visible.</param>
        public void SetAlpha(byte alpha)
        {
            // Premultiplied fade: RGB and alpha are all scaled, so alpha 128 gives about half of
            // colourOrig in every channel.
            colour = colourOrig * ((float)alpha / 255);
        }
        /// <summary>
        /// Is the sprite or part of it outside the game window bounds.
        /// </summary>
        /// <param name="clientRect"></param>
        /// <returns>True if any part of the sprite is outside the game window.</returns>
        public bool IsOutOfBounds(Rectangle clientRect)
        {
            // Uses the unscaled frame size, so it is true only once the sprite has moved fully
            // past the window. The right and bottom tests use width and height, not Left and Top,
            // so a window that is not at 0,0 is not taken into account.
            if (position.X < -frameSize.X ||
                position.X > (clientRect.Width) ||
                position.Y < -frameSize.Y ||
                position.Y > (clientRect.Height))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Is the sprite entirely inside the game window bounds.
        /// </summary>
        /// <param name="clientRect">The games window bounds.</param>
        /// <returns>True if the sprite is entirely inside the game window bounds.</returns>
        public bool IsFullyInBounds(Rectangle clientRect)
        {
            if (position.X >= clientRect.Left &&
                position.X + frameSize.X <= clientRect.Right &&
                position.Y >= clientRect.Top &&
                position.Y + frameSize.Y <= clientRect.Bottom)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Has the sprite reached the bounds of the game window
        /// </summary>
        /// <param name="clientRect">The games window bounds.</param>
        /// <returns>True if the sprite has reached (i.e., is smaller than) the game window bounds.</returns>
        public bool HasReachedBounds(Rectangle clientRect)
        {
            // Unlike IsOutOfBounds, this uses the scaled size and the window's Left and Top, so it
            // is true as soon as any edge touches or passes the window edge.
            if (position.X < clientRect.Left ||
                position.X > clientRect.Left + clientRect.Width - (frameSize.X * scale) ||
                position.Y < clientRect.Top ||
                position.Y > clientRect.Top + clientRect.Height - (frameSize.Y * scale))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Has the sprite reached the right side of the bounds of the game window?
        /// </summary>
        /// <param name="clientRect">The games window bounds.</param>
        /// <returns>True if the sprite has reached (i.e., is smaller than) the right edge of the game window bounds.</returns>
        public bool HasReachedRightBound(Rectangle clientRect)
        {
            return (position.X > clientRect.Left + clientRect.Width - (frameSize.X * scale));
        }

        /// <summary>
        /// Has the sprite reached the left side of the bounds of the game window?
        /// </summary>
        /// <param name="clientRect">The games window bounds.</param>
        /// <returns>True if the sprite has reached (i.e., is smaller than) the left edge of the game window bounds.</returns>
        public bool HasReachedLeftBound(Rectangle clientRect)
        {
            return (position.X < clientRect.Left);
        }

        /// <summary>
        /// Check if this sprite has collided (overlapping areas) with another sprite.
        /// </summary>
        /// <param name="sprite">The sprite to check overlap with.</param>
        /// <returns>True if the overlap areas of the sprites overlap in any way.</returns>
        public bool HasCollided(Sprite sprite)
        {
            return (sprite.collisionRect.Intersects(this.collisionRect) == true);
        }
        #endregion

        public string collisionCueName { get; private set; }

        Rectangle rectSource = new Rectangle();
        Rectangle rectDest = new Rectangle();

        public Sprite()
        {
            this.spriteEffects = SpriteEffects.None;
        }

        /// <summary>
        /// Allows for analimation frame rate of 60fps by using the millisecondsPerFrame
        /// </summary>
        /// <param name="textureImage">The texture image</param>
        /// <param name="position">Where the Sprite is</param>
        /// <param name="frameSize">Dimensions of individual frames</param>
        /// <param name="speed">How fast the Sprite moves in pixels</param>
        /// <param name="collisionOffset">Used to create collision rectangle</param>
        /// <param name="currentFrame">The current graphical frame</param>
        /// <param name="sheetSize">How is the sprite sheet laid out</param>
        /// <param name="millisecondsPerFrame">Controls the speed of animation as potentially separate from the movement in pixels</param>
        public Sprite(Texture2D textureImage, Vector2 position, Point frameSize,
            int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,
            int millisecondsPerFrame, string collisionCueName, int scoreValue)
        {
            Init(textureImage, position, frameSize, collisionOffset, currentFrame, sheetSize, speed, millisecondsPerFrame, collisionCueName, scoreValue);
        }

        /// <summary>
        /// Sets up all the sprite values, resetting scale, animation pause, shadow and clipping settings.
        /// </summary>
        /// <param name="textureImage">The image</param>
        /// <param name="position">Position in pixels</param>
        /// <param name="frameSize">Size of each frame</param>
        /// <param name="collisionOffset">To set the collision box</param>
        /// <param name="currentFrame">Which frame to display if looping</param>
        /// <param name="sheetSize">Number of frames in X and Y</param>
        /// <param name="speed">Speed in pixels</param>
        /// <param name="millisecondsPerFrame">How long to stay on each frame</param>
        /// <param name="collisionCueName">The name of the sound to play on collision</param>
        /// <param name="scoreValue">Score passed to ScoreCalculator when the sprite is destroyed.</param>
        public virtual void Init(Texture2D textureImage, Vector2 position, Point frameSize,
            int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,
            int millisecondsPerFrame, string collisionCueName, int scoreValue)
        {
            this.numID = 0;
            this.textureImage = textureImage;
            this.position = position;
            this.frameSize = frameSize;
            this.collisionOffset = collisionOffset;
            this.currentFrame = currentFrame;
            this.sheetSize = sheetSize;
            this.speed = speed;
            this.originalSpeed = speed;
            this.collisionCueName = collisionCueName;
            this.millisecondsPerFrame = millisecondsPerFrame;
            this.scoreValue = scoreValue;
            this.scale = 1.0f;
            collisionOffsetXscale = (int)(collisionOffset * scale);
            this.updateCounter = 0;
            this.spriteEffects = SpriteEffects.None;
            this.pauseAnimateTime = 0.0f;
            this.isAnimatePaused = false;
            this.currentAnimatePausedTime = 0.0f;
            this.origin = Point.Zero;
            this.positionWorld = Vector2.Zero;
            this.shadowRotationRadians = 0.0f;
            this.shadowOffsetX = 0.0f;
            this.shadowOffsetY = 0.0f;
            this.shadowSourceRect = null;
            this.shadowZoomX = 1.0f;
            this.shadowZoomY = 1.0f;
            this.maxY = 0.0f;
            this.segY = 0.0f;
            this.yAdjustment = 0.0f;
            this.forceShadow = false;
            this.forceNoShadow = false;
            this.textBuilder = null;
        }

        /// <summary>
        /// This is the method to use for other classes which encapsulate sprites.
        /// </summary>
        /// <param name="textureImage">The image</param>
        /// <param name="position">Position in pixels</param>
        /// <param name="frameSize">Size of each frame</param>
        /// <param name="collisionOffset">To set the collision box</param>
        /// <param name="currentFrame">Which frame to display if looping</param>
        /// <param name="sheetSize">Number of frames in X and Y</param>
        /// <param name="speed">Speed in pixels</param>
        /// <param name="collisionCueName">The name of the sound to play on collision</param>
        /// <param name="scoreValue">Score passed to ScoreCalculator when the sprite is destroyed.</param>
        public virtual void Init(Texture2D textureImage, Vector2 position, Point frameSize,
            int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,
            string collisionCueName, int scoreValue)
        {
            // Uses the 16 ms default, which is roughly one frame change per 60 fps tick.
            Init(textureImage, position, frameSize, collisionOffset, currentFrame, sheetSize, speed, defaultMillisecondsPerFrame, collisionCueName, scoreValue);
        }
        public virtual void Init(Texture2D textureImage, Vector2 position, Point frameSize,
            int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,string collisionCueName, int scoreValue, float scale)
        {
            Init(textureImage, position, frameSize, collisionOffset, currentFrame, sheetSize, speed, defaultMillisecondsPerFrame, collisionCueName, scoreValue);
            // Scale is set after the full Init, because Init resets it to 1.0.
            this.scale = scale;
            collisionOffsetXscale = (int)(collisionOffset * scale);
        }

        /// <summary>
        /// Base class constructor for all sprites. Only used by derived classes.
        /// </summary>
        /// <param name="textureImage">The image</param>
        /// <param name="position">Position of sprite on game window</param>
        /// <param name="frameSize">Individual frame width idn pixels</param>
        /// <param name="collisionOffset">how much smaller the collision rectangle is than the width and height of the sprite</param>
        /// <param name="currentFrame">Which frame to use as the source of the sprite image frame on the sprite sheet</param>
        /// <param name="sheetSize">The size of the on screen sprite</param>
        /// <param name="speed">An optional property which can be used as a default in GetDirection (inherited from Sprite). Not used anywhere in the Sprite class.</param>
        /// <param name="collisionCueName">The name of the sound to play on collision</param>
        /// <param name="scoreValue">The score to pass to the ScoreCalculator when this object is destroyed. Not used in the sprite class.</param>
        public Sprite(Texture2D textureImage, Vector2 position, Point frameSize,
           int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,
           string collisionCueName, int scoreValue)
            : this(textureImage, position, frameSize, collisionOffset, currentFrame, sheetSize, speed, defaultMillisecondsPerFrame, collisionCueName, scoreValue)
        {
        }

        public Sprite(Texture2D textureImage, Vector2 position, Point frameSize,
            int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,
            string collisionCueName, int scoreValue,float scale)
        {
            Init(textureImage, position, frameSize, collisionOffset, currentFrame, sheetSize, speed, collisionCueName, scoreValue, scale);

        }

        public Rectangle collisionRect
        {
            get
            {
                // Width and height shrink by the inset on both sides, then are scaled. With a 64 x
                // 64 frame, offset 4 and scale 0.5 the box is 28 x 28 at position + 2.
                int cOffset = collisionOffset * 2; // shorthand
                return new Rectangle((int)(position.X + collisionOffsetXscale),
                    (int)(position.Y + collisionOffsetXscale),
                    (int)((frameSize.X - cOffset) * scale),
                    (int)((frameSize.Y - cOffset) * scale));
            }
        }

        /// <summary>
        /// Allow sprite to update itself i.e., change position and perhaps frame. This method would be overriden
        /// in derived methods to add logic for movement or special animation or deformation for example.
        /// </summary>
        /// <param name="gameTime">For controlling time and time between frames.</param>
        /// <param name="clientBounds">For keeping the sprite within the games window.</param>
        public virtual void Update(GameTime gameTime, Rectangle clientBounds)
        {
            updateCounter++;
            // Uses the Milliseconds component of ElapsedGameTime, which is only the 0-999 part; a
            // tick of 1.2 s would add 200, not 1200.
            timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;

            float elapsed;

            // While paused, the frame is not advanced and the method returns early, but
            // updateCounter and timeSinceLastFrame have already been bumped above.
            if (isAnimatePaused)
            {
                elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                currentAnimatePausedTime += elapsed;

                if (currentAnimatePausedTime >= pauseAnimateTime)
                {
                    currentAnimatePausedTime = 0.0f;
                    isAnimatePaused = false;
                }
                return;
            }

            // Strictly greater, so with 16 ms per frame and 16 ms ticks the frame advances every
            // second tick (16 is not > 16, 32 is). The leftover time is discarded rather than
            // carried over.
            if (timeSinceLastFrame > millisecondsPerFrame)
            {
                // Resetting to zero instead of subtracting means frame timing drifts by up to one
                // tick per frame change.
                timeSinceLastFrame = 0;
                // Frames advance left to right along a row, then wrap to the next row; after the
                // last row it returns to 0,0, so a 3 x 2 sheet plays 0,1,2,3,4,5,0.
                ++currentFrame.X;
                if (currentFrame.X >= sheetSize.X)
                {
                    currentFrame.X = 0;
                    ++currentFrame.Y;
                    if (currentFrame.Y >= sheetSize.Y)
                        currentFrame.Y = 0;
                }
            }

            // The pause begins once the last frame (index NumberOfFrames - 1) is shown, so the
            // sprite holds on that frame for pauseAnimateTime seconds. The check runs again on
            // every tick while on that frame, and each time it restarts the pause timer.
            if (pauseAnimateTime > 0.0f 
                && CurrentFrame == NumberOfFrames-1)
            {
                currentAnimatePausedTime = 0.0f;
                isAnimatePaused = true;
            }
        }

        /// <summary>
        /// Draw this sprite on the viewable Spritebatch at the specified position and colour.
        /// </summary>
        /// <param name="gameTime">Used to draw at the correct time.</param>
        /// <param name="spriteBatch">The spritebatch to save on the number of spritebatches required.</param>
        /// <param name="pos">The position.</param>
        /// <param name="col">The colour. To change alpha multiply this by a value between 0.0 and 1.0 </param>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 pos, Color col)
        {
            // Truncates to whole pixels to avoid sub-pixel sampling blur between frames on the
            // sheet.
            Vector2 rpos = new Vector2((int)pos.X, (int)pos.Y);
            Rectangle sourceRect = new Rectangle(origin.X + currentFrame.X * frameSize.X,
                origin.Y + currentFrame.Y * frameSize.Y, frameSize.X, frameSize.Y);

            if (rotation != 0f)
            {
                // SpriteBatch places the rotation origin at the given position, so the origin is
                // added back (scaled) to keep the unrotated top-left at rpos.
                spriteBatch.Draw(textureImage, rpos + rotationOrigin * scale, sourceRect, col,
                    rotation, rotationOrigin, scale, spriteEffects, layerDepth);
            }
            else
            {
                spriteBatch.Draw(textureImage, rpos, sourceRect, col,
                    rotation, Vector2.Zero, scale, spriteEffects, layerDepth);
            }
        }

        /// <summary>
        /// Draw this sprite on the viewable Spritebatch using the current sprite colour.
        /// </summary>
        /// <param name="gameTime">Used to draw at the correct time.</param>
        /// <param name="spriteBatch">The spritebatch to save on the number of spritebatches required.</param>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Vector2 rpos = new Vector2((int)position.X, (int)position.Y);

            // When a font is set, text is drawn instead of the texture; textBuilder takes
            // precedence over text.
            if (this.spriteFont != null)
            {
                if (textBuilder != null)
                {
                    spriteBatch.DrawString(this.spriteFont, textBuilder, rpos, this.colour, 0.0f, Vector2.Zero, this.scale, this.spriteEffects, layerDepth);
                }
                else
                {
                    spriteBatch.DrawString(this.spriteFont, text, rpos, this.colour, 0.0f, Vector2.Zero, this.scale, this.spriteEffects, layerDepth);
                }
            }
            else
            {
                Rectangle sourceRect = new Rectangle(origin.X + currentFrame.X * frameSize.X,
                    origin.Y + currentFrame.Y * frameSize.Y, frameSize.X, frameSize.Y);

                if (rotation != 0f)
                {
                    spriteBatch.Draw(textureImage, rpos + rotationOrigin * scale, sourceRect, colour,
                        rotation, rotationOrigin, scale, spriteEffects, layerDepth);
                }
                else
                {
                    spriteBatch.Draw(textureImage, rpos, sourceRect, colour,
                        rotation, Vector2.Zero, scale, spriteEffects, layerDepth);
                }
            }
        }

        /// <summary>
        /// Draw the sprite image only up to the chosen y position - used for animating cars, planes etc. coming in or out of the terrain.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        public void DrawMaxY(GameTime gameTime, SpriteBatch spriteBatch, bool bShadow)
        {
            Vector2 rpos = new Vector2((int)position.X, (int)position.Y);
            int drawHeight;
            float spriteHeight = frameSize.Y * scale;
            // segY is the ground line, so the sprite's top starts one full scaled height above it.
            float yPosition = segY - spriteHeight; // start drawing from the defined Y pos

            // Clipping applies only while maxY is above segY. drawHeight is the part between the
            // sprite's top and maxY, capped at the full height. For example, segY 300, height 100
            // and maxY 240 give yPosition 200 and drawHeight 40.
            if (maxY < segY)
            {
                yPosition = segY - spriteHeight;
                yPosition += yAdjustment * scale;
                float yOffset = maxY - yPosition;
                drawHeight = yOffset < spriteHeight ? (int)yOffset : (int)spriteHeight; // default to drawing the whole image
            }
            else
            {
                drawHeight = (int)spriteHeight; // default to drawing the whole image
                // Without clipping, the drawing is anchored with position.Y as the bottom, not the
                // top.
                yPosition = position.Y - spriteHeight;
                yPosition += yAdjustment * scale;
            }

            // Nothing is drawn, and no shadow either, while the sprite is still entirely below
            // maxY.
            if (drawHeight <= 0)
                return;

            if (!forceNoShadow)
            {
                if (bShadow || forceShadow)
                {
                    // The shadow is drawn only when the whole sprite is visible, so it does not
                    // appear while the sprite is rising out of the ground.
                    if (drawHeight >= (int)spriteHeight)
                    {
                        if (shadowSourceRect != null)
                        {
                            // The offsets are added to rectSource's previous contents, which
                            // persist between calls, rather than to the current frame.
                            rectSource.X = rectSource.X + shadowSourceRect.Value.X;
                            rectSource.Y = rectSource.Y + shadowSourceRect.Value.Y;
                            rectSource.Width = shadowSourceRect.Value.Width;
                            rectSource.Height = shadowSourceRect.Value.Height;

                            rectDest.X = (int)(rpos.X + (shadowOffsetX * scale));
                            rectDest.Y = (int)(yPosition + drawHeight + (shadowOffsetY * scale));
                            rectDest.Width = (int)((shadowSourceRect.Value.Width) * scale * shadowZoomX);
                            rectDest.Height = (int)((shadowSourceRect.Value.Height) * scale * shadowZoomY);
                        }
                        else
                        {
                            rectSource.X = origin.X + currentFrame.X * frameSize.X;
                            rectSource.Y = origin.Y + currentFrame.Y * frameSize.Y;
                            rectSource.Width = frameSize.X;
                            rectSource.Height = frameSize.Y;

                            rectDest.X = (int)(rpos.X + (shadowOffsetX * scale));
                            rectDest.Y = (int)(yPosition + drawHeight + (shadowOffsetY * scale));
                            rectDest.Width = (int)(frameSize.X * scale * shadowZoomX);
                            rectDest.Height = (int)(frameSize.Y * scale * shadowZoomY);
                        }
                        // The flipped copy placed just below the sprite's bottom edge, tinted with
                        // shadowColour (black at a quarter of full strength), gives the ground
                        // reflection or shadow.
                        spriteBatch.Draw(textureImage, rectDest, rectSource, shadowColour,
                            shadowRotationRadians, Vector2.Zero, SpriteEffects.FlipVertically, layerDepth);
                    }
                }
            }

            if (drawHeight > 0)
            {
                if (drawHeight != spriteHeight)
                {
                    // Partial draws start one pixel in on each axis, so the visible strip is
                    // shifted by that amount.
                    rectSource.X = origin.X + currentFrame.X * frameSize.X + 1;
                    rectSource.Y = origin.Y + currentFrame.Y * frameSize.Y + 1;
                    rectSource.Width = frameSize.X;
                    // This converts the screen-space drawHeight back to source pixels. For
                    // example, 40 of 100 scaled pixels on a 50-pixel frame gives 20 source rows.
                    rectSource.Height = (int)(drawHeight / spriteHeight * frameSize.Y);
                }
                else
                {
                    rectSource.X = origin.X + currentFrame.X * frameSize.X;
                    rectSource.Y = origin.Y + currentFrame.Y * frameSize.Y;
                    rectSource.Width = frameSize.X;
                    rectSource.Height = frameSize.Y;
                }

                rectDest.X = (int)(rpos.X);
                rectDest.Y = (int)yPosition;
                rectDest.Width = (int)(frameSize.X * scale);
                rectDest.Height = drawHeight;

                spriteBatch.Draw(textureImage, rectDest, rectSource, colour,
                    rotation, Vector2.Zero, spriteEffects, layerDepth);
            }
        }
    }
}

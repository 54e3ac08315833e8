/*
 * Moves a sprite each frame, either in a straight line at its speed vector or along a path given
 * by an attached CurveMoveController, and then lets the base class advance its animation frames.
 * Update checks the stop flag first and then whether a controller is attached, and only then moves
 * the sprite; base.Update runs in every case. The direction methods write straight into the shared
 * speed field. Init and every constructor leave the sprite with no controller attached.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BezierCurves;

namespace BelnoTor
{
    public class AutomatedSprite : Sprite
    {
        /// <summary>
        /// When not null, Update takes the position from this controller and ignores speed
        /// entirely.
        /// </summary>
        private CurveMoveController moveController;
        bool stoppedMoving;
        public bool StoppedMoving
        {
            get { return stoppedMoving; }
            set { stoppedMoving = value; }
        }
        public CurveMoveController MoveController
        {
            get { return moveController; }
            set { moveController = value; }
        }

        /// <summary>
        /// This returns speed itself, so reversing or setting the direction also changes the
        /// velocity used for straight-line movement.
        /// </summary>
        public override Vector2 direction { get { return speed; } }

        public void ReverseXDirection()
        {
            // The reversals act on speed, so a later base ResetSpeed restores originalSpeed and
            // undoes them.
            speed.X *= -1;
        }

        public void ReverseYDirection()
        {
            speed.Y *= -1;           
        }

        public void SetDirection(Vector2 direction)
        {
            speed = direction;
        }

        public override void Init(Texture2D textureImage, Vector2 position, Point frameSize, int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed, int millisecondsPerFrame, string collisionCueName,int scoreValue)
        {
            base.Init(textureImage, position, frameSize, collisionOffset, currentFrame, sheetSize, speed, millisecondsPerFrame, collisionCueName, scoreValue);
            // Clearing both fields lets a reused sprite start again in straight-line motion, even
            // if it was stopped or following a curve before.
            this.MoveController = null;
            this.stoppedMoving = false;
        }

        /// <summary>
        /// Texture, frames and speed stay unset until Init is called.
        /// </summary>
        public AutomatedSprite()
        {

        }

        public AutomatedSprite(Texture2D textureImage, Vector2 position, Point frameSize,
           int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,string collisionCueName, int scoreValue)
            : base(textureImage, position, frameSize, collisionOffset, currentFrame,
                sheetSize, speed, collisionCueName, scoreValue)
        {
            this.moveController = null;
        }
        public AutomatedSprite(Texture2D textureImage, Vector2 position, Point frameSize,
            int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,
            int millisecondsPerFrame, string collisionCueName, int scoreValue)
            : base(textureImage, position, frameSize, collisionOffset, currentFrame,
                sheetSize, speed, millisecondsPerFrame, collisionCueName, scoreValue)
        {
            this.moveController = null;
        }

        public AutomatedSprite(Texture2D textureImage, Vector2 position, Point frameSize,
            int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,
            string collisionCueName, int scoreValue, float scale)
            : base(textureImage, position, frameSize, collisionOffset, currentFrame,
            sheetSize, speed, collisionCueName, scoreValue, scale)
        {
            this.moveController = null;
        }

        /// <summary>
        /// Allow sprite to update itself i.e., change position and perhaps frame.
        /// </summary>
        /// <param name="gameTime">The game time object to use</param>
        /// <param name="clientBounds">The bounds to stay in (not used at the moment by this implementation of Update)</param>
        public override void Update(GameTime gameTime, Rectangle clientBounds)
        {
            // A stopped sprite keeps its position, but base.Update below still runs, so its
            // animation keeps playing.
            if (this.stoppedMoving == false)
            {
                // With speed (120, 0) and a 16 ms frame, the straight-line step moves the sprite
                // 1.92 pixels right.
                if (moveController == null)
                {
                    // calculate position using the vector 2 movement
                    position += direction * (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {
                    // calculate the position using the Bezier move controller
                    float rotation = 0.0f;
                    // The rotation the controller writes goes into a local that is then discarded,
                    // so the sprite's own rotation is not changed.
                    this.moveController.GetNextPositionRotation((float)gameTime.ElapsedGameTime.TotalSeconds,
                        ref position, ref rotation);
                }
            }
            base.Update(gameTime, clientBounds);
        }
    }
}

/*
 * Wraps AutomatedSprite so that its movement and animation begin only once a per-instance
 * countdown, in seconds, has run out. The constructors and Init overloads each forward to the
 * matching base overload and then store the delay. Update subtracts each frame's elapsed time
 * before deciding whether to hand over to the base update.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace BelnoTor
{
    public class DelayedSprite : AutomatedSprite
    {
        /// <summary>
        /// Seconds left before the sprite starts updating. After expiry it keeps falling below
        /// zero, and only a constructor or Init sets it again.
        /// </summary>
        float delay;

        public DelayedSprite()
            : base() { }

        public DelayedSprite(Texture2D textureImage, Vector2 position, Point frameSize,
          int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,
          int millisecondsPerFrame, string collisionCueName, int scoreValue, float delay)
           : base(textureImage, position, frameSize, collisionOffset, currentFrame, sheetSize,
             speed, millisecondsPerFrame, collisionCueName, scoreValue)
        {
            this.delay = delay;
        }

        /// <summary>
        /// Re-initialises an existing instance through base.Init and restarts the countdown, so the
        /// same object can be set up again and will wait again.
        /// </summary>
        public void Init(Texture2D textureImage, Vector2 position, Point frameSize,
          int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,
          int millisecondsPerFrame, string collisionCueName, int scoreValue, float delay)
        {
            base.Init(textureImage, position, frameSize,
          collisionOffset, currentFrame, sheetSize, speed, millisecondsPerFrame, collisionCueName, scoreValue);

            this.delay = delay;
        }

        public DelayedSprite(Texture2D textureImage, Vector2 position, Point frameSize,
          int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,
          string collisionCueName, int scoreValue, float scale, float delay)
        : base(textureImage, position, frameSize, collisionOffset, currentFrame, sheetSize,
             speed, collisionCueName, scoreValue, scale)
        {
            this.delay = delay;
        }

        public void Init(Texture2D textureImage, Vector2 position, Point frameSize,
          int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,
          string collisionCueName, int scoreValue, float scale, float delay)
        {
            base.Init(textureImage, position, frameSize, collisionOffset, currentFrame, sheetSize,
             speed, collisionCueName, scoreValue, scale);

            this.delay = delay;
        }

        public override void Update(GameTime gameTime, Rectangle clientBounds)
        {
            delay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Any value above zero holds the sprite still. With a delay of 0.5 and frames of about
            // 0.0167 s, base.Update first runs after roughly 30 frames.
            if (delay > 0) return;
            
            base.Update(gameTime, clientBounds);
        }
               
    }
}

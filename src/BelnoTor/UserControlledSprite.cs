/*
 * Moves a sprite left or right on command, keeps it inside the window bounds, and then lets the
 * base class animate it. MoveLeft, MoveRight and StopMoving only set a direction vector. Update
 * multiplies that vector by speed and elapsed seconds, moves the sprite, and then clamps the new
 * position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BelnoTor
{
    public class UserControlledSprite : Sprite
    {
        /// <summary>
        /// This is a component-wise product, and inputDirection.Y is always 0, so speed.Y never
        /// moves the sprite. For example, speed (200, 50) after MoveRight gives (200, 0).
        /// </summary>
        public override Vector2 direction { get { return inputDirection * speed; } }

        Vector2 inputDirection = Vector2.Zero;
        public void MoveLeft()
        {
            // Resetting first keeps repeated calls at -1 instead of adding up, and drops any
            // earlier rightward input.
            inputDirection = Vector2.Zero;
            inputDirection.X -= 1;
        }

        public void MoveRight()
        {
            inputDirection = Vector2.Zero;
            inputDirection.X += 1;
        }

        public void StopMoving()
        {
            inputDirection = Vector2.Zero;
        }

        /// <summary>
        /// Both constructors pass a null collision cue name and a score value of 0.
        /// </summary>
        public UserControlledSprite(Texture2D textureImage, Vector2 position, Point frameSize,
            int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed)
            : base(textureImage, position, frameSize, collisionOffset, currentFrame, 
                sheetSize, speed, null, 0)
        {
        }

        public UserControlledSprite(Texture2D textureImage, Vector2 position, Point frameSize,
            int collisionOffset, Point currentFrame, Point sheetSize, Vector2 speed,
            int millisecondsPerFrame)
            : base(textureImage, position, frameSize, collisionOffset, currentFrame,
                sheetSize, speed, millisecondsPerFrame,null, 0)
        { 
        }

        public override void Update(GameTime gameTime, Rectangle clientBounds)
        {
            position += direction * (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Check for bounds
            if (position.X < clientBounds.Left)
                position.X = clientBounds.Left;
            if (position.Y < clientBounds.Top)
                position.Y = clientBounds.Top;

            // The right and bottom limits subtract the scaled frame size. For example, with left
            // 0, width 800, a 64-pixel frame and scale 1, the largest X is 736.
            if (position.X > clientBounds.Left + clientBounds.Width - frameSize.X * scale)
                position.X = clientBounds.Left + clientBounds.Width - frameSize.X * scale;
            if (position.Y > clientBounds.Top + clientBounds.Height - frameSize.Y * scale)
                position.Y = clientBounds.Top + clientBounds.Height - frameSize.Y * scale;

            base.Update(gameTime, clientBounds);
        }
    }
}

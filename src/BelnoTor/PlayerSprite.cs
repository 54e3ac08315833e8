/*
 * Gives the player sprite a timed invincibility period during which its alpha blinks. Setting
 * IsInvincible to true arms a 2.5-second countdown and starts in the fade-out phase. Each Update
 * then runs the base update, counts the timer down and alternates 0.2-second fade-out and fade-in
 * phases, pushing the alpha through SetAlpha. When the countdown expires, or IsInvincible is set
 * to false, the sprite returns to full opacity and the blinking stops.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace BelnoTor
{
    public class PlayerSprite:UserControlledSprite
    {
        /// <summary>
        /// Length of the whole invincible period in seconds; at 0.4 s per out-and-in blink it
        /// covers 6.25 blinks.
        /// </summary>
        private const float invincibleTimeInit = 2.5f;
        /// <summary>
        /// Duration of one fade phase, so one full blink (out, then back in) takes 0.4 s.
        /// </summary>
        private const float fadeTimeInit = 0.2f;

        private float currentInvincibleTime = invincibleTimeInit;
        private float currentFadeTime = fadeTimeInit;
        private byte alpha = 255;
        private bool isInvincible;
        private bool isFadingOut;

        public bool IsInvincible
        {
            get { return isInvincible; }
            set
            {
                isInvincible = value;
                if (isInvincible == true)
                {
                    // Setting true again while already invincible restarts both timers and the
                    // phase, so the full 2.5 s begins again. Alpha is not applied here; the next
                    // Update applies it.
                    isFadingOut = true;
                    currentFadeTime = fadeTimeInit;
                    currentInvincibleTime = invincibleTimeInit;
                    alpha = 255;
                }
                else
                {
                    isInvincible = false;
                    alpha = 255;
                    currentInvincibleTime = 0.0f;
                    currentFadeTime = 0.0f;
                    // Update only calls SetAlpha while invincible, so clearing the flag has to
                    // apply full opacity here, or a half-faded sprite would stay that way.
                    this.SetAlpha(alpha);
                }
            }
        }

        public PlayerSprite(Texture2D textureImage, Vector2 position,
            Point frameSize, int collisionOffset, Point currentFrame, Point sheetSize,
            Vector2 speed)
            : base(textureImage, position, frameSize,
            collisionOffset, currentFrame, sheetSize, speed)
        {
            isInvincible = false;
            isFadingOut = false;

            currentFadeTime = fadeTimeInit;
            currentInvincibleTime = invincibleTimeInit;
            alpha = 255;
        }

        public PlayerSprite(Texture2D textureImage,
           Vector2 position,
           Point frameSize,
           int collisionOffset,
           Point currentFrame,
           Point sheetSize,
           Vector2 speed,
           int millisecondsPerFrame)
               : base(textureImage, position, frameSize,
           collisionOffset, currentFrame, sheetSize, speed, millisecondsPerFrame)
        {
            isInvincible = false;
            isFadingOut = false;

            currentFadeTime = fadeTimeInit;
            currentInvincibleTime = invincibleTimeInit;
            alpha = 255;
        }

        public override void Update(GameTime gameTime, Rectangle clientBounds)
        {
            // The base update runs first, so it happens every frame whatever the invincibility
            // state.
            base.Update(gameTime, clientBounds);

            if (isInvincible == true)
            {
                float elapsedSecs = (float)gameTime.ElapsedGameTime.TotalSeconds;

                currentInvincibleTime -= elapsedSecs;

                // Expiry resets the same state as setting IsInvincible to false.
                if (currentInvincibleTime <= 0.0f)
                {
                    isInvincible = false;
                    alpha = 255;

                    currentInvincibleTime = 0.0f;
                    currentFadeTime = 0.0f;
                    this.SetAlpha(alpha);
                }
                else
                {
                    currentFadeTime -= elapsedSecs;

                    if (isFadingOut == true)
                    {
                        // The fraction falls from 1 to 0 as time runs down, so this Lerp goes from
                        // 255 to 0 and the sprite dims in the fade-out phase; the other branch
                        // brightens it.
                        alpha = (byte)MathHelper.Lerp(0, 255, currentFadeTime / fadeTimeInit);
                        // Switching phase refills the fade timer to 0.2 s; any overshoot below
                        // zero from this frame is not carried into the next phase.
                        if (currentFadeTime <= 0.0f)
                        {
                            isFadingOut = false;
                            currentFadeTime = fadeTimeInit;
                        }
                    }
                    else
                    {
                        // Worked number: with 0.05 s left the fraction is 0.25, so alpha =
                        // Lerp(255, 0, 0.25) = 191.
                        alpha = (byte)MathHelper.Lerp(255, 0, currentFadeTime / fadeTimeInit);
                        if (currentFadeTime <= 0.0f)
                        {
                            isFadingOut = true;
                            currentFadeTime = fadeTimeInit;
                        }
                    }

                    this.SetAlpha(alpha);
                }
            }
        }
    }
}

#region File Description
//-----------------------------------------------------------------------------
// KickSprite.cs
//-----------------------------------------------------------------------------
#endregion


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BelnoTor
{
    /// <summary>
    /// The KickSprite type is a type of AutomatedSprite that animates once and is then destroyed.
    /// It also has the properties to allow the sprite to fade out, and/or stop in place, or travel in a direction before it's destroyed.
    /// </summary>
    public class KickSprite : AutomatedSprite
    {
        /// <summary>
        /// Shows a sprite that plays once and then reports itself finished, by one of four end
        /// conditions picked by the mode. The end conditions are reaching the last animation frame,
        /// travelling a set distance (or its MoveController finishing), fading alpha down to zero,
        /// or both moving and fading. Constructors and Init record the start position and default
        /// to animateToFinish; the InitMode methods clear the finish flags, restore full alpha, set
        /// speeds and delays, and switch the mode. Each Update first runs the helper for the
        /// current mode, which may set isFinished. Only while unfinished, and once any initial move
        /// delay has run out, does it call base.Update. Callers read IsFinished to know when to
        /// drop the sprite.
        /// </summary>
        public enum mode
        {
            animateToFinish = 0,
            moveToFinish = 1,
            fadeToFinish = 2,
            moveAndFadeToFinish = 3
        }

        /// <summary>
        /// The countdown that actually delays fading, currentInitialFadeDelay, is copied from the
        /// argument of InitModeFadeToFinish, not from this property.
        /// </summary>
        public float InitialFadeDelay
        {
            get
            {
                return initialFadeDelay;
            }
            set
            {
                initialFadeDelay = value;
            }
        }

        /// <summary>
        /// Like InitialFadeDelay, this only stores the value; currentInitialMoveDelay is set from
        /// the InitModeMoveToFinish argument.
        /// </summary>
        public float InitialMoveDelay
        {
            get
            {
                return initialMoveDelay;
            }
            set
            {
                initialMoveDelay = value;
            }
        }


        /// <summary>
        /// Offset from startPos that must be reached on each non-zero axis; its sign gives the
        /// direction checked in UpdateMoveToFinish.
        /// </summary>
        private Vector2 moveDistance = Vector2.Zero;

        /// <summary>
        /// Reference point for the move distance checks; it is set by the constructors and Init,
        /// not by InitModeMoveToFinish, so distances are measured from there.
        /// </summary>
        private Vector2 startPos = Vector2.Zero;

        /// <summary>
        /// Alpha runs from 255 down to 0 in steps of fadeIncrement, one step every fadeDelay
        /// seconds. With the defaults, 255 / 5 = 51 steps at 0.01 s each, about half a second of
        /// fading.
        /// </summary>
        private int alpha = 255;
        private int fadeIncrement = 5;
        private float fadeDelay = 0.01f; 

        /// <summary>
        /// Default Constructor
        /// </summary>
        public KickSprite()        
        {
            // Seeding the step timer means the first fade step waits one full fadeDelay.
            currentFadeDelay = fadeDelay;
            isFinished = false;
        }

        /// <summary>
        /// Reinitialises through the base Init, then takes isFinished from the argument, records
        /// the new start position and reverts to animateToFinish. Alpha, fade and move settings are
        /// left as they were.
        /// </summary>
        public virtual void Init(Texture2D textureImage, Vector2 position,
            Point frameSize, int collisionOffset, Point currentFrame, Point sheetSize,
            Vector2 speed, int millisecondsPerFrame, string collisionCueName, 
            int scoreValue, bool isFinished)
        {
            base.Init(textureImage,
                position, frameSize, collisionOffset, currentFrame, sheetSize,
                speed, millisecondsPerFrame, collisionCueName, scoreValue);

            // Passing true here makes Update skip base.Update from the start.
            this.isFinished = isFinished;

            startPos = position;

            theMode = mode.animateToFinish;
        }


        /// <summary>
        /// The overloaded constructor includes the ability to set the current frame
        /// to the upper-left corner of the Sprite sheet.
        /// </summary>
        public KickSprite(Texture2D textureImage, Vector2 position,
            Point frameSize, int collisionOffset, Point currentFrame, Point sheetSize,
            Vector2 speed, string collisionCueName, int scoreValue) :
            base(textureImage, position, frameSize, collisionOffset, currentFrame,                             sheetSize, speed, defaultMillisecondsPerFrame, collisionCueName, scoreValue)
        {
            // startPos is needed by UpdateMoveToFinish; the default mode ends the sprite on its
            // last frame unless an InitMode method is called later.
            startPos = position;

            theMode = mode.animateToFinish;
        }

        public KickSprite(Texture2D textureImage,
            Vector2 position, Point frameSize, int collisionOffset, Point currentFrame,
            Point sheetSize, Vector2 speed, int millisecondsPerFrame,
            string collisionCueName, int scoreValue) :
            base(textureImage, position, frameSize, collisionOffset, currentFrame,
                sheetSize, speed, millisecondsPerFrame, collisionCueName, scoreValue)
        {
            startPos = position;

            theMode = mode.animateToFinish;
        }

        public KickSprite(Texture2D textureImage, Vector2 position,
            Point frameSize, int collisionOffset, Point currentFrame, Point sheetSize,
            Vector2 speed, string collisionCueName, int scoreValue,
            float scale) :
            base(textureImage, position, frameSize, collisionOffset, currentFrame,
                sheetSize, speed, collisionCueName, scoreValue, scale)

        {
            startPos = position;

            theMode = mode.animateToFinish;
        }


        /// <summary>
        /// Shared reset run first by each InitMode method: clears all three finish flags, restores
        /// full alpha and makes the sprite visible again with Show.
        /// </summary>
        private void InitAllModes()
        {
            isFinished = false;
            isFadeFinished = false;
            isMoveFinished = false;

            alpha = 255;
            Show();
        }

        /// <summary>
        /// Example: fadeIncrement 15, fadeDelay 0.05, initialFadeDelay 1.0 waits one second, then
        /// removes 15 alpha every 0.05 s; 255 / 15 = 17 steps, so it is transparent after about
        /// 1.85 s.
        /// </summary>
        public void InitModeFadeToFinish(int fadeIncrement, 
            float fadeDelay, float initialFadeDelay)
        {
            InitAllModes();

            this.fadeIncrement = fadeIncrement;
            this.fadeDelay = fadeDelay;
            // Restarting the step timer keeps leftover time from an earlier fade from shortening
            // the first step.
            this.currentFadeDelay = fadeDelay;
            this.alpha = 255;
            this.initialFadeDelay = initialFadeDelay;
            // The working countdown is reset here, so calling this again restarts the initial
            // delay.
            this.currentInitialFadeDelay = initialFadeDelay;

            theMode = mode.fadeToFinish;
        }

        public void InitModeMoveToFinish(Vector2 moveSpeed, Vector2 moveDistance, 
            float initialMoveDelay)
        {
            InitAllModes();

            this.moveDistance = moveDistance;
            // The motion itself comes from the base sprite using Speed; this class only decides
            // when the distance has been covered.
            this.Speed = moveSpeed;

            this.initialMoveDelay = initialMoveDelay;
            this.currentInitialMoveDelay = initialMoveDelay;

            theMode = mode.moveToFinish;            
        }

        /// <summary>
        /// Both InitMode calls run InitAllModes and set their own mode, so the combined mode has to
        /// be written last.
        /// </summary>
        public void InitModeMoveAndFadeToFinish(Vector2 moveSpeed, Vector2 moveDistance,
            int fadeIncrement, float fadeDelay, 
            float initialFadeDelay, float initialMoveDelay)
        {
            // The move setup runs first, and the fade setup then resets the shared flags and alpha
            // again, with no effect on the move values just stored.
            InitModeMoveToFinish(moveSpeed, moveDistance, initialMoveDelay);
            InitModeFadeToFinish(fadeIncrement, fadeDelay, initialFadeDelay);

            theMode = mode.moveAndFadeToFinish;
        }

        /// <summary>
        /// Each half runs until its own flag is set. In this mode neither helper sets isFinished,
        /// because they test for their single modes, so the sprite finishes only here once both
        /// halves are done.
        /// </summary>
        private void UpdateMoveAndFadeToFinish(GameTime gameTime, Rectangle clientBounds)
        {
            if (isMoveFinished == false)
            {
                UpdateMoveToFinish(gameTime, clientBounds);
            }

            if (isFadeFinished == false)
            {
                UpdateFadeToFinish(gameTime, clientBounds);
            }

            if (isMoveFinished == true && isFadeFinished == true)
            {
                isFinished = true;
            }
        }


        /// <summary>
        /// Counts down the initial delay, then decides when the move is over. If a MoveController
        /// is attached, its Finished flag decides and the distance checks are skipped. Otherwise,
        /// reaching the target on any one non-zero axis ends the move. Example: startPos.X = 100
        /// and moveDistance.X = -40 end the move once position.X &lt;= 60.
        /// </summary>
        private void UpdateMoveToFinish(GameTime gameTime, Rectangle clientBounds)
        {
            if (isMoveFinished == true)
            {
                return;
            }

            // Decrementing only while positive, then testing again, lets the frame on which the
            // delay runs out continue into the checks below.
            if (currentInitialMoveDelay > 0)
            {
                currentInitialMoveDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            if (currentInitialMoveDelay > 0)
            {
                return;
            }

            // With a controller present the method returns here either way, so moveDistance is
            // ignored.
            if (MoveController != null)
            {
                // kick-tweening
                if (MoveController.Finished)
                {
                    isMoveFinished = true;
                    if (theMode == mode.moveToFinish)
                    {
                        isFinished = true;
                    }
                }

                return;
            }
            else
            {
                // X and Y are tested independently, so for a diagonal move whichever axis arrives
                // first ends it.
                if (moveDistance.X < 0)
                {
                    // going left
                    if (position.X <= startPos.X + moveDistance.X)
                    {
                        isMoveFinished = true;
                        if (theMode == mode.moveToFinish)
                        {
                            isFinished = true;
                        }
                    }
                }
                else
                if (moveDistance.X > 0)
                {
                    // going right
                    if (position.X >= startPos.X + moveDistance.X)
                    {
                        isMoveFinished = true;
                        if (theMode == mode.moveToFinish)
                        {
                            isFinished = true;
                        }
                    }
                }

                if (moveDistance.Y < 0)
                {
                    // going up
                    if (position.Y <= startPos.Y + moveDistance.Y)
                    {
                        isMoveFinished = true;
                        if (theMode == mode.moveToFinish)
                        {
                            isFinished = true;
                        }
                    }
                }
                else
                if (moveDistance.Y > 0)
                {
                    // going down
                    if (position.Y >= startPos.Y + moveDistance.Y)
                    {
                        isMoveFinished = true;
                        if (theMode == mode.moveToFinish)
                        {
                            isFinished = true;
                        }
                    }
                }

                // A zero distance on both axes ends the move on the first update after the delay.
                if (moveDistance.X == 0 && moveDistance.Y == 0)
                {
                    isMoveFinished = true;
                    if (theMode == mode.moveToFinish)
                    {
                        isFinished = true;
                    }
                }
            }
        }

        /// <summary>
        /// After the initial delay, a step timer counts down fadeDelay, and each time it expires
        /// alpha drops by fadeIncrement. The colour is then rescaled. Example: alpha 255 and
        /// increment 5 give 250 after one step, and ColourAlphaOnly becomes colourOrig * (250 /
        /// 255), about 0.98.
        /// </summary>
        private void UpdateFadeToFinish(GameTime gameTime, Rectangle clientBounds)
        {
            if (isFadeFinished == true)
            {
                return;
            }

            // This countdown keeps going below zero on later frames, so once the delay has passed
            // it never blocks again until reset by InitModeFadeToFinish.
            currentInitialFadeDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (currentInitialFadeDelay > 0) return;


            currentFadeDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (currentFadeDelay <= 0)
            {
                // The timer is reloaded rather than carried over, so at most one step happens per
                // update, however long the frame was.
                currentFadeDelay = fadeDelay;

                alpha -= fadeIncrement;
                // Clamping makes increments that don't divide 255 still land on exactly 0. With
                // 10, for example, alpha goes 5 then -5, which is clamped to 0, so the check below
                // fires.
                alpha = MathHelper.Clamp(alpha, 0, 255);

                // Scaling from colourOrig each time, not from the current colour, keeps rounding
                // from building up over the steps.
                ColourAlphaOnly = colourOrig * (alpha / 255.0f);

                if (alpha == 0)
                {
                    isFadeFinished = true;
                    if (theMode == mode.fadeToFinish)
                    {
                        isFinished = true;
                    }
                }
            }
        }

        
        /// <summary>
        /// Analogous to Update() in the AutomatedSprite class, except that is checks to make sure
        /// it doesn't animate beyond the last frame.
        /// </summary>
        /// <param name="gameTime">xna.framework.gameTime - need to know the total time elapsed.</param>
        public override void Update(GameTime gameTime, Rectangle clientBounds)
        {
            switch(theMode)
            {
                case mode.animateToFinish:
                    // numFramesToAnimate must be set first through NumFramesToAnimate. Example: a
                    // value of 8 finishes the sprite when CurrentFrame reaches 7. The check runs
                    // before base.Update, so it sees the frame reached in the previous update.
                    if (CurrentFrame == numFramesToAnimate - 1)
                    {
                        isFinished = true;
                    }
                    break;
                case mode.moveToFinish:
                    UpdateMoveToFinish(gameTime, clientBounds);
                    break;
                case mode.fadeToFinish:
                    UpdateFadeToFinish(gameTime, clientBounds);
                    break;
                case mode.moveAndFadeToFinish:
                    UpdateMoveAndFadeToFinish(gameTime, clientBounds);
                    break;
            }

            // Once finished, base.Update stops, so the sprite stays on its last frame, position
            // and alpha.
            if (IsFinished == false)
            {
                // This hold applies in every mode, because the move delay counter stays as
                // InitModeMoveToFinish left it. During an initial fade delay alone, the base
                // sprite still updates.
                if (currentInitialMoveDelay > 0) return;

                base.Update(gameTime, clientBounds);
            }
        }

        // animateToFinish
        private int numFramesToAnimate;

        /// <summary>
        /// Write-only; the value is read only by the animateToFinish check in Update.
        /// </summary>
        public int NumFramesToAnimate
        {
            set { numFramesToAnimate = value; }
        }

        /// <summary>
        /// Setting this doesn't touch ColourAlphaOnly; the new value shows only from the next fade
        /// step, which starts from it.
        /// </summary>
        public int Alpha
        {
            get { return alpha; }
            set { alpha = value; }
        }

        /// <summary>
        /// Changing this during a fade alters the size of the following steps.
        /// </summary>
        public int FadeIncrement
        {
            get { return fadeIncrement; }
            set { fadeIncrement = value; }
        }

        /// <summary>
        /// A new value is used when the step timer next reloads; the step already counting down is
        /// not shortened.
        /// </summary>
        public float FadeDelay
        {
            get { return fadeDelay; }
            set { fadeDelay = value; }
        }

        /// <summary>
        /// Taking effect from the next UpdateMoveToFinish; startPos is not changed, so the target
        /// is still measured from the original start.
        /// </summary>
        public Vector2 MoveDistance
        {
            get { return moveDistance; }
            set { moveDistance = value; }
        }

        private float initialFadeDelay;
        private float initialMoveDelay;

        /// <summary>
        /// Working countdowns consumed in the update helpers; the initial* fields above only keep
        /// the configured values.
        /// </summary>
        private float currentInitialFadeDelay;
        private float currentInitialMoveDelay;

        private float currentFadeDelay;

        /// <summary>
        /// isFinished is the overall result; the other two track the halves of moveAndFadeToFinish
        /// and also stop the single-mode helpers once they are done.
        /// </summary>
        private bool isFinished;
        private bool isFadeFinished;
        private bool isMoveFinished;        

        /// <summary>
        /// Setting true from outside also stops base.Update from running.
        /// </summary>
        public bool IsFinished
        {
            get { return isFinished; }
            set { isFinished = value; }
        }

        private mode theMode;

        /// <summary>
        /// Assigning here switches the mode without the resets that the InitMode methods perform.
        /// </summary>
        public mode Mode
        {
            get { return theMode; }
            set { theMode = value; }
        }
    }
}

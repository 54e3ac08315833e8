/*
 * Cycles a frame index for a looping animation. Each Update subtracts delta from a countdown, and
 * when the countdown runs out the index steps forward and wraps at numFrames.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FannyGranny
{
    public class RoadObjectAnimator
    {
        private int numFrames;
        private float frameSpeed;
        private float counter;
        private int frameNumber;

        public int FrameNumber
        {
            get
            {
                return frameNumber;
            }
        }

        public RoadObjectAnimator(int numFrames, float frameSpeed)
        {
            this.numFrames = numFrames;
            this.frameSpeed = frameSpeed;
            counter = frameSpeed;
            frameNumber = 0;
        }

        public void Update(GameTime gameTime, float delta)
        {
            counter -= delta;
            // With frameSpeed 0.1 and delta 0.04, the counter goes 0.06, 0.02, -0.02, so the frame
            // advances on every third call. The overshoot is dropped when the counter is reset.
            if (counter <= 0.0f)
            {
                counter = frameSpeed;
                // numFrames must be nonzero for the modulo; with 3 frames the index runs 0, 1, 2,
                // 0.
                frameNumber = (frameNumber + 1) % numFrames;
            }
        }
    }
}

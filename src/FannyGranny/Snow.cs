/*
 * Drives a falling-snow particle effect. LoadContent loads and initialises the Mercury effect.
 * Update advances it each frame and, on a countdown, triggers new flakes at random x positions
 * with a negative y. Draw hands the effect to the game's shared Mercury renderer. LoadContent has
 * to run before Update or Draw, since snowEffect is only assigned there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Renderers;

namespace FannyGranny
{
    public class Snow
    {
        protected ParticleEffect snowEffect;

        private Game1 theGame;

        /// <summary>
        /// Seconds between bursts. currentTriggerDelay counts down from this value and starts at 0,
        /// so the first Update emits at once.
        /// </summary>
        private float triggerDelay = TRIGGER_DELAY;
        private float currentTriggerDelay = 0f;
        /// <summary>
        /// Flakes per burst; it stays 0, so nothing is emitted, until TriggerAmount is set.
        /// </summary>
        private float triggerAmount;

        public float TriggerAmount
        {
            get { return triggerAmount; }
            set { triggerAmount = value; }
        }

        public float TriggerDelay
        {
            get { return triggerDelay; }
            set { triggerDelay = value; }
        }

        public ParticleEffect SnowEffect
        {
            get { return snowEffect; }   
        }


        public Snow(Game1 theGame)
        {
            this.theGame = theGame;
        }

        public virtual void LoadContent()
        {
            snowEffect = theGame.Content.Load<ParticleEffect>("Emitters/snow");
            snowEffect.LoadContent(theGame.Content);
            snowEffect.Initialise();
        }

        public virtual void Update(GameTime gameTime)
        {
            float fElapsedTimeTotalSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            snowEffect.Update(fElapsedTimeTotalSeconds);

            if (this.currentTriggerDelay <= 0)
            {
                this.currentTriggerDelay = this.triggerDelay;

                // A fractional amount rounds up: with 2.5 the loop runs for i = 0, 1 and 2. At a
                // 0.25 delay and about 60 frames per second, bursts come roughly every 16 frames.
                for (int i = 0; i < this.triggerAmount; i++)
                {
                    // x is a random whole number from Next(1380), and y = -10 places every emitter
                    // point above y = 0.
                    float x = Game1.rnd.Next(1380);
                    float y = -10;
                    snowEffect.Trigger(new Vector2(x, y));
                }
            }
            else
            {
                // The frame that emits does not count down, so each cycle spans the delay plus one
                // frame.
                this.currentTriggerDelay -= fElapsedTimeTotalSeconds;
            }
        }


        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, Matrix m)
        {
            theGame.MercuryRenderer.RenderEffect(snowEffect, ref m);
        }

        
        private const float TRIGGER_DELAY = 0.25f;
        private const float TRIGGER_AMOUNT = 2f;
    }
}

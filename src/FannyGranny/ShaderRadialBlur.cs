using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    /// <summary>
    /// Two-pass radial blur with desaturation. Draw does nothing until Start is called.
    /// </summary>
    public class ShaderRadialBlur : Shader
    {
        private float sampleDist = 0f;
        private float sampleStrength;
        private float dessatAmount = 1f;

        public float DessatAmount
        {
            get { return dessatAmount; }
            set { dessatAmount = value; }
        }

        public float SampleStrength
        {
            set
            {
                sampleStrength = value;
            }
        }

        public float SampleDist
        {
            set
            {
                sampleDist = value;
            }
        }

        public ShaderRadialBlur(Game1 theGame) : base(theGame) { }

        /// <summary>
        /// A repeated Start is ignored, so sampleDist is reset only when the effect is first
        /// switched on.
        /// </summary>
        public void Start()
        {
            if (isEnabled)
            {
                return;
            }
            // Nothing in this class ever sets isEnabled back to false.
            sampleDist = 0f;
            isEnabled = true;
        }

        /// <summary>
        /// Get the path to the shader effect, as a string in the Effects Content folder.
        /// </summary>
        /// <returns>"effects\RadialBlur"</returns>
        public override string GetEffectPath()
        {
            return "effects\\RadialBlur";
        }

        /// <summary>
        /// Updates the shader state.
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        public override void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Performs the shader's transform from renderTarget1 to renderTarget2.
        /// </summary>
        /// <param name="theGame">The game class.</param>
        /// <param name="gameTime">The game time.</param>
        /// <param name="spriteBatch">The drawing interface.</param>
        /// <param name="renderTarget1">Scene rendered to render target 1.</param>
        /// <param name="renderTarget2">Defaults to null, where the shader will render to this target.</param>
        public override void Draw(Game theGame, GameTime gameTime, SpriteBatch spriteBatch, RenderTarget2D renderTarget1, RenderTarget2D renderTarget2)
        {
            if (!isEnabled)
            {
                return;
            }
            // Immediate mode is required so that each Apply below affects the draw that follows
            // it.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            // set current technique for pre-pass
            effect.CurrentTechnique = effect.Techniques["Technique1"];

            // These parameter names must match the RadialBlur effect. A missing name makes the
            // indexer return null and throws here.
            effect.Parameters["sampleDist"].SetValue(sampleDist);
            effect.Parameters["sampleStrength"].SetValue(sampleStrength);
            
            // apply first pass to texture
            effect.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Draw(renderTarget1, Vector2.Zero, Color.White);

            // set the render target screen
            theGame.GraphicsDevice.SetRenderTarget(null);
            // apply second pass to final texture
            effect.Parameters["dessatAmount"].SetValue(dessatAmount);
            effect.CurrentTechnique.Passes[1].Apply();
            spriteBatch.Draw(renderTarget2, Vector2.Zero, Color.White);
            spriteBatch.End();
        }
    }
}

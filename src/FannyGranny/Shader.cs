using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    /// <summary>
    /// Base for post-process effects. A subclass gives the content path and the draw passes.
    /// LoadContent must run before Draw.
    /// </summary>
    public abstract class Shader
    {
        protected Effect effect;
        protected Game1 theGame;
        /// <summary>
        /// Starts off. Subclasses switch it on. The public property is read-only.
        /// </summary>
        protected bool isEnabled = false;

        public Shader(Game1 theGame)
        {
            this.theGame = theGame;
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
        }

        /// <summary>
        /// Loads the shaders we will use.
        /// </summary>
        public virtual void LoadContent()
        {
            // The effect is loaded through the shared content manager, so every instance with the
            // same path gets the same Effect object.
            effect = theGame.Content.Load<Effect>(GetEffectPath());
        }

        /// <summary>
        /// Get the path to the shader effect, as a string in the Effects Content folder.
        /// </summary>
        /// <returns>"effects\\&lt;ShaderName&gt;"</returns>
        public abstract string GetEffectPath();

        /// <summary>
        /// Performs the shader's transform from renderTarget1 to renderTarget2.
        /// </summary>
        /// <param name="theGame">The game class.</param>
        /// <param name="gameTime">The game time.</param>
        /// <param name="spriteBatch">The drawing interface.</param>
        /// <param name="renderTarget1">Scene rendered to render target 1.</param>
        /// <param name="renderTarget2">Defaults to null, where the shader will render to this target.</param>
        public abstract void Draw(Game theGame, GameTime gameTime, SpriteBatch spriteBatch, RenderTarget2D renderTarget1, RenderTarget2D renderTarget2);

        /// <summary>
        /// Updates the shader state.
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        public abstract void Update(GameTime gameTime);
    }
}

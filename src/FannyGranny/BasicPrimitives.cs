using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FannyGranny
{
    /// <summary>
    /// Draws the outline of a square in one colour and line thickness, as the options screen does
    /// to show the screen-size bounds.
    /// </summary>
    public class BasicPrimitives
    {
        private Texture2D pixel;
        private Vector2 topLeft;
        private Vector2 bottomRight;

        public Color Colour { get; set; }

        public float Thickness { get; set; }

        public BasicPrimitives(GraphicsDevice graphicsDevice)
        {
            pixel = new Texture2D(graphicsDevice, 1, 1, false, SurfaceFormat.Color);
            pixel.SetData(new Color[] { Color.White });
            Colour = Color.White;
            Thickness = 1;
        }

        /// <summary>
        /// Sets the corners; each side is drawn Thickness wide to the right of and below its line.
        /// </summary>
        public void CreateSquare(Vector2 topLeft, Vector2 bottomRight)
        {
            this.topLeft = topLeft;
            this.bottomRight = bottomRight;
        }

        public void RenderSquarePrimitive(SpriteBatch spriteBatch)
        {
            int x = (int)topLeft.X;
            int y = (int)topLeft.Y;
            int w = (int)(bottomRight.X - topLeft.X + Thickness);
            int h = (int)(bottomRight.Y - topLeft.Y + Thickness);
            int t = (int)Thickness;

            spriteBatch.Draw(pixel, new Rectangle(x, y, w, t), Colour);
            spriteBatch.Draw(pixel, new Rectangle(x, (int)bottomRight.Y, w, t), Colour);
            spriteBatch.Draw(pixel, new Rectangle(x, y, t, h), Colour);
            spriteBatch.Draw(pixel, new Rectangle((int)bottomRight.X, y, t, h), Colour);
        }
    }
}

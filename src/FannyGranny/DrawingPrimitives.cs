/*
 * Static helpers for drawing solid shapes by stretching a one-pixel white texture over a rectangle
 * and tinting it, plus a parser that turns a hex string into a Color. Initialize must run before
 * FillRect, FillRectAlpha or HLine, because all three draw lineTexture.
 */
using System;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FannyGranny
{
    class DrawingPrimitives
    {
        private static Color[] lineColourData;

        public static Texture2D lineTexture;

        private static byte lineAlpha = 255;

        /// <summary>
        /// Strips one leading '#', parses the rest as hex, then picks bytes by length: 8 digits
        /// give A, R, G and B, while 6 give R, G and B with alpha left at 255 from Color.White. For
        /// example, "#FF8000" gives R=255, G=128, B=0. Any other length throws
        /// InvalidOperationException after parsing, and non-hex text fails inside UInt32.Parse.
        /// </summary>
        public static Color HexToColor(string hexString)
        {
            if (hexString.StartsWith("#"))
            {
                hexString = hexString.Substring(1);
            }

            UInt32 argb = UInt32.Parse(hexString, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            Color returnValue = Color.White;

            if (hexString.Length == 8)
            {
                returnValue.A = (byte)(argb >> 24);
                returnValue.R = (byte)(argb >> 16);
                returnValue.G = (byte)(argb >> 8);
                returnValue.B = (byte)argb;
            }
            else if (hexString.Length == 6)
            {
                returnValue.R = (byte)(argb >> 16);
                returnValue.G = (byte)(argb >> 8);
                returnValue.B = (byte)argb;
            }
            else
            {
                throw new InvalidOperationException("Invald hex representation of an ARGB or RGB color value.");
            }

            return returnValue;
        }

        public static void Initialize(Game1 theGame)
        {
            lineColourData = new Color[] { Color.White };
            // A single white texel, so the tint passed to Draw becomes the drawn colour.
            lineTexture = new Texture2D(theGame.GraphicsDevice, 1, 1, false, SurfaceFormat.Color);
            lineTexture.SetData(lineColourData);
        }

        public static void FillRect(SpriteBatch spriteBatch, int x, int y, int w, int h, Color colour)
        {
            Rectangle rect = new Rectangle(x, y, w, h);
            spriteBatch.Draw(lineTexture, rect, colour);
        }

        public static void FillRectAlpha(SpriteBatch spriteBatch, int x, int y, int w, int h, Color colour, float alpha)
        {
            Rectangle rect = new Rectangle(x, y, w, h);
            // Multiplying the Color scales all four channels, so an alpha of 0.5 halves each one
            // and 0 gives a fully transparent tint.
            spriteBatch.Draw(lineTexture, rect, colour*alpha);
        }
        
        public static void HLine(SpriteBatch spriteBatch, int x1, int y1, int x2, Color colour)
        {
            Rectangle rect;
            // Starts the one-pixel-high rectangle at the smaller x so the width stays
            // non-negative. With x1=10 and x2=20 it covers x 10 to 19, and equal x values give a
            // width of zero.
            if (x2 > x1)
                rect = new Rectangle(x1, y1, x2 - x1 , 1);
            else
                rect = new Rectangle(x2, y1, x1 - x2 , 1);
            spriteBatch.Draw(lineTexture, rect, colour);
        }
    }
}

/*
 * Holds the height and curve of one road segment; Init sets both back to zero.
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
    class RoadSegment
    {
        public float height;
        public float curve;

        public void Init()
        {
            height = 0.0f;
            curve = 0.0f;
        }
    }
}

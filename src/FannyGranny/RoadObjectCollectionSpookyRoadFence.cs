/*
 * Runs a fence along the spooky road from the spooky sprite sheet, placed every 20 over 1000
 * segments. Like the lamps, it reports false from IsFixedNumSegmentsAndIntervals.
 * GetRoadObjectInternal fills a pooled RoadObject with a scaleFactor of 1, an offset from OFFSET_X
 * and forceNoShadow. It sets both invertXPos and flipHorizontal for the right side.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    public class RoadObjectCollectionSpookyRoadFence : RoadObjectCollection
    {
        private const int NUM_OBJECTS = 1;

        protected const float OFFSET_X = 0.8f;
        protected const float SHADOW_OFFSET_X_LEFT = 0.55f;
        protected const float SHADOW_OFFSET_X_RIGHT = 32f;
        protected const float SHADOW_OFFSET_Y = .5f;
        protected const float SHADOW_ZOOM_X = 0.3f;
        protected const float SHADOW_ZOOM_Y = 0.5f;
        protected static float SHADOW_ROTATION = MathHelper.ToRadians(20);


        public override int NumRoadObjectTypes
        {
            get
            {
                return NUM_OBJECTS;
            }
        }

        public RoadObjectCollectionSpookyRoadFence(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }


        public override bool IsFixedNumSegmentsAndIntervals()
        {
           return false;
        }


        protected override void PopulateTextureList()
        {
            listTextures.Add(theGame.Content.Load<Texture2D>("images/spooky_sheet"));
        }

        public override bool IsRandomPlacement()
        {
            return false;
        }

        public override int GetInterval()
        {
            return 20;
        }

        public override int GetNumberOfSegments()
        {
            return 1000;
        }

        protected override RoadObject GetRoadObjectInternal(int type, Position ePosition, float offset)
        {
            RoadObject ro = this.AllocateRoadObject();

            ro.collection = this;
            ro.typeInt = type;
            
            switch (type)
            {
                case 0:
                   ro.ox = 1552;
                   ro.oy = 0;
                   ro.fw = 91;
                   ro.fh = 207;
                   ro.scaleFactor = 1;
                   ro.xOffset = this.CalcXOffset(OFFSET_X, 0, offset);
                   // forceNoShadow is set and no shadow fields are filled in for the fence, unlike
                   // the lamps from the same sheet.
                   ro.forceNoShadow = true;
                    break;
            }

            switch (ePosition)
            {
                // As with the lamps, the right side sets both invertXPos and flipHorizontal.
                case Position.rightOfRoad:
                    ro.invertXPos = true;
                    ro.flipHorizontal = true;
                    break;
            }

            return ro;
        }
    }
}

/*
 * Supplies a single kind of roadside pumpkin from the spooky sprite sheet, placed at random with
 * an interval of 8 and a segment count of 1000, and mirrored for the right side of the road.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ResourcePool;

namespace FannyGranny
{
    public class RoadObjectCollectionSpookyRoadPumpkins: RoadObjectCollection
    {
        private const int NUM_OBJECTS = 1;

        protected const float RND_OFFSET = 8;

        protected const float OFFSET_X = -3.4f;

        protected const float SHADOW_OFFSET_X_LEFT = 0.55f;

        protected const float SHADOW_OFFSET_X_RIGHT = 32f;

        protected const float SHADOW_OFFSET_Y = -30;

        /// <summary>
        /// This is static rather than const because ToRadians is a method call, not a compile-time
        /// constant; 20 degrees is about 0.349 radians.
        /// </summary>
        protected static float SHADOW_ROTATION = MathHelper.ToRadians(20);

        protected const float SHADOW_ZOOM_X = 0.3f;

        protected const float SHADOW_ZOOM_Y = 0.5f;

        public override int NumRoadObjectTypes
        {
            get { return NUM_OBJECTS; }
        }

        public RoadObjectCollectionSpookyRoadPumpkins(Game1 theGame, Pool<RoadObject> pool) : 
            base(theGame, pool)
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
            return true;
        }

        public override int GetInterval()
        {
            return 8;
        }

        public override int GetNumberOfSegments()
        {
            return 1000;
        }

        /// <summary>
        /// Only type 0 is handled. It is scaled to 0.65, takes its x offset from CalcXOffset with
        /// OFFSET_X and RND_OFFSET, and gets the shadow y offset. Any other type returns an object
        /// with only collection and typeInt set.
        /// </summary>
        protected override RoadObject GetRoadObjectInternal(int type, Position ePosition, float offset)
        {
            RoadObject ro = AllocateRoadObject();
	        ro.collection = this;
	        ro.typeInt = type;

            switch (type)
            {
            case 0:
                    ro.ox = 631;
                    ro.oy = 720;
                    ro.fw = 156;
                    ro.fh = 150;
                    ro.scaleFactor = 0.65f;
                    ro.xOffset = CalcXOffset(OFFSET_X, RND_OFFSET, offset);
                    ro.shadowOffsetY = SHADOW_OFFSET_Y;
                    break;
            }

            //mirror if it's on the right
            if (ePosition == Position.rightOfRoad)
            {
                // On the right side, both the placement and the image are mirrored.
                ro.invertXPos = true;
                ro.flipHorizontal = true;
            }

            return ro;
        }
    }
}

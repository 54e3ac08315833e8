/*
 * Plants the first beach palm, beside the second one on the beach sprite sheet, along the beach
 * road on a fixed schedule, one every 40 over 1200 segments. GetRoadObjectInternal fills a pooled RoadObject and offsets it with
 * OFFSET_PALM. It picks the horizontal shadow shift by road side, then sets both invertXPos and
 * flipHorizontal for the right side.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    public class RoadObjectCollectionBeachRoadTrees1 : RoadObjectCollection
    {
        private const int NUM_OBJECTS = 1;

        protected const float OFFSET_PALM = 0.85f;
        protected const float SHADOW_OFFSET_X_TREE_LEFT = 1;
        protected const float SHADOW_OFFSET_X_TREE_RIGHT = -15f;
        protected const float SHADOW_OFFSET_Y_TREE = -40;
        protected const float SHADOW_ZOOM_X_TREE = 0.3f;
        protected const float SHADOW_ZOOM_Y_TREE = 0.5f;
        protected static float SHADOW_ROTATION_TREE = MathHelper.ToRadians(20);


        public override int NumRoadObjectTypes
        {
            get
            {
                return NUM_OBJECTS;
            }
        }

        public RoadObjectCollectionBeachRoadTrees1(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }

        protected override void PopulateTextureList()
        {
            listTextures.Add(theGame.Content.Load<Texture2D>("images/beach_sheet"));
        }

        public override bool IsRandomPlacement()
        {
            return false;
        }

        public override int GetInterval()
        {
            return 40;
        }

        public override int GetNumberOfSegments()
        {
            return 1200;
        }

        protected override RoadObject GetRoadObjectInternal(int type, Position ePosition, float offset)
        {
            RoadObject ro = this.AllocateRoadObject();

            ro.collection = this;
            ro.typeInt = type;

            switch (type)
            {
                case 0:
                    ro.ox = 1541;
                    ro.oy = 232;
                    ro.fw = 261;
                    ro.fh = 300;
                    // xOffset comes from CalcXOffset with OFFSET_PALM 0.85 and 8, the same
                    // arguments the grassy willow uses.
                    ro.xOffset = this.CalcXOffset(OFFSET_PALM, 8, offset);
                    
                    // The placement chooses the shadow shift: 1 on the left and -15 for any other
                    // side.
                    if (ePosition == Position.leftOfRoad)
                    {
                        ro.shadowOffsetX = SHADOW_OFFSET_X_TREE_LEFT;
                    }
                    else
                    {
                        ro.shadowOffsetX = SHADOW_OFFSET_X_TREE_RIGHT;
                    }

                    break;
            }

            // Right-side palms get invertXPos and flipHorizontal on top of the side-specific
            // shadow shift chosen above.
            switch (ePosition)
            {
                case Position.rightOfRoad:
                    ro.invertXPos = true;
                    ro.flipHorizontal = true;
                    break;
            }

            return ro;
        }
    }
}

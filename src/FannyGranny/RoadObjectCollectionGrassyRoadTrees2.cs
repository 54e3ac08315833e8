/*
 * Supplies the grassy road with a single kind of roadside tree, taken from the grassy sprite
 * sheet. PopulateTextureList loads that sheet. The placement overrides give fixed, non-random
 * spacing: an interval of 60 over 1200 segments. GetRoadObjectInternal fills a RoadObject obtained
 * through AllocateRoadObject from the pool handed to the constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    public class RoadObjectCollectionGrassyRoadTrees2 : RoadObjectCollection
    {
        private const int NUM_OBJECTS = 1;

        protected const float OFFSET_WILLOW = 0.85f;
        protected const float SHADOW_OFFSET_X_TREE_WILLOW = 0;
        protected const float SHADOW_OFFSET_Y_TREE_WILLOW = -40;
        protected const float SHADOW_ZOOM_X_TREE_WILLOW = 0.3f;
        protected const float SHADOW_ZOOM_Y_TREE_WILLOW = 0.5f;
        protected static float SHADOW_ROTATION_TREE_WILLOW = MathHelper.ToRadians(93);


        public override int NumRoadObjectTypes
        {
            get
            {
                return NUM_OBJECTS;
            }
        }

        public RoadObjectCollectionGrassyRoadTrees2(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }

        protected override void PopulateTextureList()
        {
            listTextures.Add(theGame.Content.Load<Texture2D>("images/grassy_sheet"));
        }

        public override bool IsRandomPlacement()
        {
            return false;
        }

        public override int GetInterval()
        {
            return 60;
        }

        public override int GetNumberOfSegments()
        {
            Game1.rnd.Next(5);
            return 1200;
        }

        protected override RoadObject GetRoadObjectInternal(int type, Position ePosition, float offset)
        {
            RoadObject ro = this.AllocateRoadObject();

            ro.collection = this;
            ro.typeInt = type;

            // NumRoadObjectTypes is 1, so only type 0 has a case; any other type returns an object
            // with just collection and typeInt set.
            switch (type)
            {
                case 0:
                    ro.ox = 1630;
                    ro.oy = 240;
                    ro.fw = 336;
                    ro.fh = 300;
                    // xOffset comes from CalcXOffset with OFFSET_WILLOW and 8. shadowOffsetX is
                    // pinned to 0, so this tree gets the same shadow shift whichever side of the
                    // road it stands on.
                    ro.xOffset = this.CalcXOffset(OFFSET_WILLOW, 8, offset);
                    ro.shadowOffsetX = 0;
                    break;
            }

            // Only the right side sets invertXPos; flipHorizontal is left as allocated, unlike in
            // the beach and spooky collections.
            switch (ePosition)
            {
                case Position.rightOfRoad:
                    ro.invertXPos = true;
                    break;
            }

            return ro;
        }
    }
}

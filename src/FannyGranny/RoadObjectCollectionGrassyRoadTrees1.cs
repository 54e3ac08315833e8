/*
 * Supplies a second grassy-road tree from the same grassy sprite sheet as the willow collection.
 * It is placed on a fixed schedule of one every 40 over 1200 segments. GetRoadObjectInternal fills
 * a pooled RoadObject with this tree's fixed values and sets invertXPos for the right side.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    public class RoadObjectCollectionGrassyRoadTrees1 : RoadObjectCollection
    {
        private const int NUM_OBJECTS = 1;

        /// <summary>
        /// Used both as the object's scaleFactor and as the first CalcXOffset argument, so changing
        /// it alters size and offset together.
        /// </summary>
        private const float SCALE = 1f;

        public override int NumRoadObjectTypes
        {
            get
            {
                return NUM_OBJECTS;
            }
        }

        public RoadObjectCollectionGrassyRoadTrees1(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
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
            return 40;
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

            switch (type)
            {
                case 0:
                    ro.ox = 1284;
                    ro.oy = 240;
                    ro.fw = 342;
                    ro.fh = 300;
                    ro.scaleFactor = SCALE;
                    ro.xOffset = this.CalcXOffset(SCALE, 8, offset);
                    // A fixed -5 shadow shift, applied on both sides of the road.
                    ro.shadowOffsetX = -5;
                    break;
            }

            // Only invertXPos is set for the right side; flipHorizontal is left as allocated.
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

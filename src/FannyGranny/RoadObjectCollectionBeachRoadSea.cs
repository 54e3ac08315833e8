/*
 * Places the sea along the beach road as one wide object from the beach sprite sheet. Spacing is
 * fixed and dense, one every 4 over 1200 segments. GetRoadObjectInternal fills a pooled
 * RoadObject, scaled to 0.8 and offset through CalcXOffset from OFFSET_SEA.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    public class RoadObjectCollectionBeachRoadSea : RoadObjectCollection
    {
        private const int NUM_OBJECTS = 1;

        protected const float OFFSET_SEA = 3.8f;

        public override int NumRoadObjectTypes
        {
            get
            {
                return NUM_OBJECTS;
            }
        }

        public RoadObjectCollectionBeachRoadSea(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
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
            return 4;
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
                    ro.ox = 0;
                    ro.oy = 720;
                    ro.fw = 1200;
                    ro.fh = 100;
                    // OFFSET_SEA of 3.8 is far larger than the 0.65 to 0.85 offsets the tree and
                    // lamp collections use, and the second argument here is 0 rather than 8.
                    ro.xOffset = this.CalcXOffset(OFFSET_SEA, 0, offset);
                    ro.scaleFactor = 0.8f;
                    break;
            }

            // On the right side the sea sets both invertXPos and flipHorizontal; the left side
            // keeps the object exactly as filled above.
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

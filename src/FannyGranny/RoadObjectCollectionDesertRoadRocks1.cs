/*
 * Supplies randomly placed desert rock objects for the road, drawn from one desert sprite sheet.
 * GetRoadObjectInternal takes an object from the pool, picks one of two rock variants with equal
 * odds and fills in that variant's fixed sheet values, scale and offsets. It then mirrors the
 * object when it sits right of the road.
 */
using Microsoft.Xna.Framework.Graphics;

namespace FannyGranny
{
    public class RoadObjectCollectionDesertRoadRocks1 : RoadObjectCollection
    {
        protected const float OFFSET_ROCKS_X = 0.8f;
        protected const float OFFSET_ROCKS_Y = 20;
        protected const float RND_OFFSET_ROCKS = 8;
        const float ROCKS_SCALE = 0.55f;
        const int NUM_OBJECTS = 2;

        public override int NumRoadObjectTypes
        {
            get { return NUM_OBJECTS; }
        }

        public RoadObjectCollectionDesertRoadRocks1(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {

        }

        protected override void PopulateTextureList()
        {
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));
            // The sheet is added twice so the texture list has as many entries as
            // NumRoadObjectTypes reports.
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));
        }

        public override bool IsRandomPlacement()
        {
            return true;
        }

        public override int GetInterval()
        {
            return 4;
        }

        public override int GetNumberOfSegments()
        {
            return 2;
        }

        protected override RoadObject GetRoadObjectInternal(int type, RoadObjectCollection.Position ePosition, float offset)
        {
            RoadObject ro = AllocateRoadObject();
            ro.collection = this;

            // Next(2) yields 0 or 1, so exactly one of the two cases below always runs.
            int newType = Game1.rnd.Next(2);
         
            ro.typeInt = newType;

            switch (newType)
            {
                case 0:
                    ro.ox = 1280;
                    ro.oy = 0;
                    ro.fw = 459;
                    ro.fh = 400;
                    ro.xOffset = CalcXOffset(OFFSET_ROCKS_X, RND_OFFSET_ROCKS, offset);
                    ro.scaleFactor = ROCKS_SCALE;
                    ro.yOffset = OFFSET_ROCKS_Y;
                    break;
                // Variant 1 sets neither scaleFactor nor yOffset, so both keep whatever
                // AllocateRoadObject left there. Its x offset also uses a base of 0.1 instead of
                // 0.8.
                case 1:
                    ro.ox = 1309;
                    ro.oy = 760;
                    ro.fw = 162;
                    ro.fh = 222;
                    ro.xOffset = CalcXOffset(0.1f, RND_OFFSET_ROCKS, offset);
                    break;
            }

            Position p = ePosition;
            switch (p)
            {
                case RoadObjectCollection.Position.rightOfRoad:
                    // Only the right-of-road position sets invertXPos. Every other position leaves
                    // it as allocated.
                    ro.invertXPos = true;
                    break;
                default:
                    break;
            }
        
            return ro;
        }
    }
}

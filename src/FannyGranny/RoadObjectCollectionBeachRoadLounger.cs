/*
 * Supplies a single roadside object type, a lounger taken from the beach sprite sheet, placed by
 * the fixed rule rather than randomly, with interval 4 and 1200 segments.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FannyGranny
{
    public class RoadObjectCollectionBeachRoadLounger : RoadObjectCollection
    {
        const int NUM_OBJECTS = 1;
        protected const float OFFSET_LOUNGER = 0.8f;

        public override int NumRoadObjectTypes
        {
            get { return NUM_OBJECTS; }
        }

        public RoadObjectCollectionBeachRoadLounger(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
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

        /// <summary>
        /// Only type 0 gets values here; any other type is returned as the pool reset it. The fixed
        /// rule makes xOffset equal to 0.8 + offset + 0.2, so an offset of 0.5 gives 1.5.
        /// </summary>
        protected override RoadObject GetRoadObjectInternal(int type, Position ePosition, float offset)
        {
            RoadObject roadObject = AllocateRoadObject();
            roadObject.collection = this;
            roadObject.typeInt = type;
            switch (type)
            {
                case 0:
                    roadObject.ox = 1280.0f;
                    roadObject.oy = 0f;
                    roadObject.fw = 298;
                    roadObject.fh = 232;
                    roadObject.xOffset = CalcXOffset(OFFSET_LOUNGER , 0f, offset );
                    roadObject.scaleFactor = 1.0f;
                    break;
            }

            switch (ePosition)
            {
                // Only the right side is marked; left and on-road placements keep invertXPos as
                // Reset left it.
                case Position.rightOfRoad:
                    roadObject.invertXPos = true;
                    break;
            }

            return roadObject;
        }

    }

}

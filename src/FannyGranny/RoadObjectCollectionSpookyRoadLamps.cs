/*
 * Lines the spooky road with lamp posts from the spooky sprite sheet at a fixed interval of 40
 * over 1000 segments. Like the spooky fence, it reports false from IsFixedNumSegmentsAndIntervals.
 * GetRoadObjectInternal fills a pooled RoadObject with scale 1, an offset from OFFSET_LAMP, a
 * side-chosen horizontal shadow shift and a fixed vertical one. It flips lamps placed on the
 * right.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    public class RoadObjectCollectionSpookyRoadLamps : RoadObjectCollection
    {
        private const int NUM_OBJECTS = 1;

        protected const float OFFSET_LAMP = 0.65f;
        protected const float SHADOW_OFFSET_X_LEFT = 2f;
        protected const float SHADOW_OFFSET_X_RIGHT = 2f;
        protected const float SHADOW_OFFSET_Y = .25f;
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

        public RoadObjectCollectionSpookyRoadLamps(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }

        /// <summary>
        /// The spooky fence overrides this the same way; the other collections shown leave it to
        /// the base class.
        /// </summary>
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
            return 40;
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
                   ro.ox = 1280;
                   ro.oy = 0;
                   ro.fw = 272;
                   ro.fh = 489;
                   ro.scaleFactor = 1;
                   ro.xOffset = this.CalcXOffset(OFFSET_LAMP, 0, offset);

                   // The placement chooses the side.
                   // SHADOW_OFFSET_X_LEFT and SHADOW_OFFSET_X_RIGHT are both 2, so either
                   // branch gives the same shift.
                   if (ePosition == Position.leftOfRoad)
                   {
                       ro.shadowOffsetX = SHADOW_OFFSET_X_LEFT;
                   }
                   else
                   {
                       ro.shadowOffsetX = SHADOW_OFFSET_X_RIGHT;
                   }

                   ro.shadowOffsetY = SHADOW_OFFSET_Y;
                   
                    break;
            }

            // Right-side lamps set both invertXPos and flipHorizontal; the left side sets neither.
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

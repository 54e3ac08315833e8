/*
 * Supplies one desert cactus object type for the base RoadObjectCollection, cut from the desert
 * sprite sheet. It reports random placement. Each call to GetInterval or GetNumberOfSegments draws
 * a fresh random choice from five fixed values, so the spacing and run length change between
 * calls. Objects placed right of the road are marked with invertXPos.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FannyGranny
{
    //---------------------------------------------
    // - Class: RoadObjectCollectionDesertRoadCacti2
    //
    // - Description: Desert cacti
    //---------------------------------------------
    public class RoadObjectCollectionDesertRoadCacti2 : RoadObjectCollection
    {
        const int NUM_OBJECTS = 1;

        public override int NumRoadObjectTypes
        {
            get { return NUM_OBJECTS; }
        }


        /////////////////////////////////////////////
        // - Function: RoadObjectCollectionDesertRoadCacti2
        //
        // - Description: constructor
        /////////////////////////////////////////////
        public RoadObjectCollectionDesertRoadCacti2(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }



        /////////////////////////////////////////////
        // - Function: PopulateTextureList
        //
        // - Description: Populates textures
        /////////////////////////////////////////////
        protected override void PopulateTextureList()
        {
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));
        }

        /////////////////////////////////////////
        // - Function: IsRandomPlacement
        //
        // - Description: determines the code to generate art within the road segment.
        /////////////////////////////////////////
        public override bool IsRandomPlacement()
        {
            return true;
        }

        public override int GetInterval()
        {
            // Next(5) yields 0 through 4 and every case assigns a value, so the starting 10 is
            // always replaced. The result is 30, 40, 45, 55 or 60, each with equal chance.
            int interval = 10;

            int randVal = Game1.rnd.Next(5);

            switch (randVal)
            {
                case 0:
                    interval = 30;
                    break;
                case 1:
                    interval = 40;
                    break;
                case 2:
                    interval = 45;
                    break;
                case 3:
                    interval = 55;
                    break;
                case 4:
                    interval = 60;
                    break;
            }

            return interval;
        }

        public override int GetNumberOfSegments()
        {
            // As with GetInterval, the default of 100 is never returned. The result is 400, 600,
            // 800, 1000 or 2000 with equal chance.
            int randVal = Game1.rnd.Next(5);
            int numSegments = 100;

            switch (randVal)
            {
                case 0:
                    numSegments = 400;
                    break;
                case 1:
                    numSegments = 600;
                    break;
                case 2:
                    numSegments = 800;
                    break;
                case 3:
                    numSegments = 1000;
                    break;
                case 4:
                    numSegments = 2000;
                    break;
            }

            return numSegments;
        }

        /////////////////////////////////////////
        // - Function: GetRoadObjectInternal
        //
        // - Description: Get Road Object Internal
        /////////////////////////////////////////
        protected override RoadObject GetRoadObjectInternal(int type, RoadObjectCollection.Position ePosition, float offset)
        {
            RoadObject obj = AllocateRoadObject();

            obj.collection = this;
            obj.typeInt = type;

            // Only type 0 is filled in. NUM_OBJECTS is 1, so any other type would keep the
            // allocated object's values apart from collection and typeInt.
            switch (type)
            {
                case 0:
                    obj.ox = 1147;
                    obj.oy = 760;
                    obj.fw = 162;
                    obj.fh = 222;
                    // The offset argument is passed through to CalcXOffset together with this
                    // cactus's own constants, 0.1 and 8.0.
                    obj.xOffset = CalcXOffset(0.1f, 8.0f, offset);
                    break;
            }

            {
                Position e = ePosition;
                // Right-side cacti get invertXPos only. Unlike the spooky objects, they are not
                // flipped horizontally.
                if ((e == RoadObjectCollection.Position.rightOfRoad))
                {
                    obj.invertXPos = true;
                }
            }
         
            return obj;
        }
    }
}

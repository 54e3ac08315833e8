/*
 * Supplies one spooky house object type for the base RoadObjectCollection, cut from the spooky
 * sprite sheet. It reports non-random placement and answers false to
 * IsFixedNumSegmentsAndIntervals. The interval is 20 and the run is 1000 segments. The house is
 * built at scale 1.0 with forceNoShadow set, and a house placed right of the road is mirrored in
 * position and flipped horizontally.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FannyGranny
{
    //---------------------------------------------
    // - Class: RoadObjectCollectionSpookyRoadHouse
    //
    // - Description: Spooky house
    //---------------------------------------------
    public class RoadObjectCollectionSpookyRoadHouse : RoadObjectCollection
    {
        // constants
        const int NUM_OBJECTS = 1;

        // parms
        protected static float SHADOW_ROTATION = MathHelper.ToRadians(20.0f); // counter clockwise
        /// <summary>
        /// The negative base value passed to CalcXOffset; it is used with a second argument of 0.0.
        /// </summary>
        protected const float OFFSET_HOUSE = -2.5f;
        protected const float SHADOW_OFFSET_X_LEFT = 2.0f;
        protected const float SHADOW_OFFSET_X_RIGHT = 2.0f;
        protected const float SHADOW_OFFSET_Y = -5.0f;
        protected const float SHADOW_ZOOM_X = 1.3f;
        protected const float SHADOW_ZOOM_Y = 0.5f;

        public override int NumRoadObjectTypes
        {
            get { return NUM_OBJECTS; }
        }


        /////////////////////////////////////////////
        // - Function: RoadObjectCollectionSpookyRoadHouse
        //
        // - Description: constructor
        /////////////////////////////////////////////
        public RoadObjectCollectionSpookyRoadHouse(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }

        public override bool IsFixedNumSegmentsAndIntervals()
        {
            return false;
        }

        /////////////////////////////////////////////
        // - Function: PopulateTextureList
        //
        // - Description: Populates textures
        /////////////////////////////////////////////
        protected override void PopulateTextureList()
        {
            listTextures.Add(theGame.Content.Load<Texture2D>("images/spooky_sheet"));
        }


        /////////////////////////////////////////
        // - Function: IsRandomPlacement
        //
        // - Description: determines the code to generate art within the road segment.
        /////////////////////////////////////////
        public override bool IsRandomPlacement()
        {
            return false;
        }


        public override int GetInterval()
        {
            // A constant 20 is returned on every call, closer than the trees' 80.
            return 20;
        }

        public override int GetNumberOfSegments()
        {
            return 1000;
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

            switch (type)
            {
                case 0:
                    obj.ox = 0;
                    obj.oy = 720;
                    obj.fw = 380;
                    obj.fh = 298;
                    obj.scaleFactor = 1.0f;
                    // The offset argument is forwarded to CalcXOffset with the house's own base
                    // value.
                    obj.xOffset = CalcXOffset(OFFSET_HOUSE, 0.0f, offset);

                    // shadow params
                    obj.shadowRotationRadians = SHADOW_ROTATION;
                    // forceNoShadow is set on every house, whatever the shadow values around it.
                    obj.forceNoShadow = true;

                    obj.shadowOffsetY = SHADOW_OFFSET_Y;
                    obj.shadowZoomY = SHADOW_ZOOM_Y;

                    obj.shadowZoomX = SHADOW_ZOOM_X;
                    break;
            }

            {
                Position e = ePosition;
                // Right-side houses get both invertXPos and flipHorizontal. Other positions leave
                // both as allocated.
                if ((e == RoadObjectCollection.Position.rightOfRoad))
                {
                    obj.invertXPos = true;
                    obj.flipHorizontal = true;

                }
            }
         
         
            return obj;
        }
    }
}

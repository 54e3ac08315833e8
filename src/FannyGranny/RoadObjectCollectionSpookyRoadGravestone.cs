/*
 * Supplies one gravestone object type for the base RoadObjectCollection, cut from the spooky
 * sprite sheet. It reports random placement and answers false to IsFixedNumSegmentsAndIntervals.
 * The interval is a constant 10 and the run is 1000 segments. Each gravestone's horizontal offset
 * comes from CalcXOffset with a base value and a spread constant. A gravestone placed right of the
 * road is mirrored in position and flipped horizontally.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FannyGranny
{
    //---------------------------------------------
    // - Class: RoadObjectCollectionSpookyRoadGravestone
    //
    // - Description: Gravestones
    //---------------------------------------------
    public class RoadObjectCollectionSpookyRoadGravestone : RoadObjectCollection
    {
        // constants
        const int NUM_OBJECTS = 1;

        // parms
        protected static float SHADOW_ROTATION = MathHelper.ToRadians(20.0f); // counter clockwise
        /// <summary>
        /// The spread value passed to CalcXOffset as its second argument, alongside OFFSET_X.
        /// </summary>
        protected const float RND_OFFSET = 8.0f;
        protected const float OFFSET_X = -3.3f;
        protected const float SHADOW_OFFSET_X_LEFT = 0.55f;
        protected const float SHADOW_OFFSET_X_RIGHT = 32.0f;
        protected const float SHADOW_OFFSET_Y = 0.5f;
        protected const float SHADOW_ZOOM_X = 0.3f;
        protected const float SHADOW_ZOOM_Y = 0.5f;

        public override int NumRoadObjectTypes
        {
            get { return NUM_OBJECTS; }
        }


        /////////////////////////////////////////////
        // - Function: RoadObjectCollectionSpookyRoadGravestone
        //
        // - Description: constructor
        /////////////////////////////////////////////
        public RoadObjectCollectionSpookyRoadGravestone(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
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
            // This collection reports random placement, while the spooky trees and house report
            // fixed placement.
            return true;
        }


        public override int GetInterval()
        {
            // The interval is a constant 10, the shortest of the spooky collections (houses use 20
            // and trees 80).
            return 10;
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
                    obj.ox = 631;
                    obj.oy = 870;
                    obj.fw = 85;
                    obj.fh = 107;
                    obj.scaleFactor = 1.0f;
                    // The gravestone sets scale and offset only and none of the shadow fields, so
                    // those keep the allocated object's values.
                    obj.xOffset = CalcXOffset(OFFSET_X, RND_OFFSET, offset);
                    break;
            }

            {
                Position e = ePosition;
                // Only rightOfRoad sets invertXPos and flipHorizontal. Any other position leaves
                // both as AllocateRoadObject returned them.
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

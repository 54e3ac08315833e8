/*
 * Supplies one spooky tree object type for the base RoadObjectCollection, cut from the spooky
 * sprite sheet. It reports non-random placement and answers false to
 * IsFixedNumSegmentsAndIntervals. Its interval of 80 and run of 1000 segments are constants. Each
 * tree is scaled by 2.5 and given a shadow offset. A tree placed right of the road is both
 * mirrored in position and flipped horizontally.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FannyGranny
{
    //---------------------------------------------
    // - Class: RoadObjectCollectionSpookyRoadTrees2
    //
    // - Description: Templated Spooky art
    //---------------------------------------------
    public class RoadObjectCollectionSpookyRoadTrees2 : RoadObjectCollection
    {
        // constants
        const int NUM_OBJECTS = 1;

        // parms
        protected static float SHADOW_ROTATION_TREE = MathHelper.ToRadians(20.0f); // counter clockwise
        /// <summary>
        /// The tree's base value passed to CalcXOffset; it is used with a second argument of 0.0.
        /// </summary>
        protected const float OFFSET_SPOOKY_TREE = 1.25f;
        protected const float SHADOW_OFFSET_X_TREE_LEFT = -2.5f;
        protected const float SHADOW_OFFSET_X_TREE_RIGHT = -2.5f;
        protected const float SHADOW_OFFSET_Y_TREE = 0.2f;
        protected const float SHADOW_ZOOM_X_TREE = 0.3f;
        protected const float SHADOW_ZOOM_Y_TREE = 0.5f;

        public override int NumRoadObjectTypes
        {
            get { return NUM_OBJECTS; }
        }


        /////////////////////////////////////////////
        // - Function: RoadObjectCollectionSpookyRoadTrees2
        //
        // - Description: constructor
        /////////////////////////////////////////////
        public RoadObjectCollectionSpookyRoadTrees2(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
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
            // The same 80 is returned on every call, so tree spacing does not vary between runs.
            return 80;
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
                    obj.ox = 787;
                    obj.oy = 720;
                    obj.fw = 123;
                    obj.fh = 235;
                    // The tree is enlarged 2.5 times, unlike the house and gravestone, which use
                    // 1.0.
                    obj.scaleFactor = 2.5f;
                    obj.xOffset = CalcXOffset(OFFSET_SPOOKY_TREE, 0.0f, offset);                    

                    // The left and right constants are both -2.5, so either branch sets the same
                    // shadow X offset.
                    if (ePosition == RoadObjectCollection.Position.leftOfRoad)
                    {
                        // shadow params
                        obj.shadowOffsetX = SHADOW_OFFSET_X_TREE_LEFT;
                    }
                    else
                    {
                        obj.shadowOffsetX = SHADOW_OFFSET_X_TREE_RIGHT;
                    }
                    obj.shadowOffsetY = SHADOW_OFFSET_Y_TREE;
                    break;
            }

            {
                Position e = ePosition;
                // Right-side trees are mirrored in position and also flipped horizontally. Other
                // positions leave both flags as allocated.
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

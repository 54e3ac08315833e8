/*
 * Supplies one spooky tree type from the spooky sheet, at a constant interval of 30 over a
 * constant run of 1000, with random placement off. Each tree gets a scale of 2.5 and an X offset
 * with 0.0 as the random amount. Its horizontal shadow offset depends on the side of the road. On
 * the right side, both invertXPos and flipHorizontal are set, which neither desert collection
 * does.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

using BelnoTor;

namespace FannyGranny
{
    public class RoadObjectCollectionSpookyRoadTrees1 : RoadObjectCollection
    {
		
		// PopulateTextureList - load the sprites
        protected override void PopulateTextureList()
        {
            // add sprites
            listTextures.Add(theGame.Content.Load<Texture2D>("images/spooky_sheet"));
        }

		// offset to apply to each object
        protected const float OFFSET_SPOOKY_TREE = 1.25f;

        protected static float SHADOW_ROTATION_TREE = MathHelper.ToRadians(20.0f);
		
		/// <summary>
		/// GetRoadObjectInternal picks between these by side. The two values differ widely: 0.55
		/// for the left against 32.0 for the right.
		/// </summary>
		protected const float SHADOW_OFFSET_X_TREE_LEFT = 0.55f;
		protected const float SHADOW_OFFSET_X_TREE_RIGHT = 32.0f;
		/// <summary>
		/// Shared by both sides and copied into shadowOffsetY.
		/// </summary>
		protected const float SHADOW_OFFSET_Y_TREE = 0.5f;
        protected const float SHADOW_ZOOM_X_TREE = 0.3f;
        protected const float SHADOW_ZOOM_Y_TREE = 0.5f;
        
        // we override this to set up the number of road object types
        public override int NumRoadObjectTypes
        {
            get { return (NUM_OBJECTS); }
        }
		
		private const int NUM_OBJECTS = 1;    // number of road object types in derived classes


        // RoadObjectCollectionSpookyRoadTrees1 - constructor 
        public RoadObjectCollectionSpookyRoadTrees1(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }

        // must be set to false for this one
        public override bool IsFixedNumSegmentsAndIntervals()
        {
            return(false);
        }

        // random placement - for road side objects
        public override bool IsRandomPlacement()
        {
            // Returns false here, while both desert collections return true.
            return (false);
        }

        // GetInterval - return the interval at which objects must start given current road state
        public override int GetInterval()
        {
            // This interval and the 1000 segments below are constants, with no random pick.
            return 30;
        }

        // GetNumberOfSegments - return the number of segments over which objects are placed
        public override int GetNumberOfSegments()
        {                   
            return 1000;
        }

        // GetRoadObjectInternal - create an instance of road object and return it
        protected override RoadObject GetRoadObjectInternal(int type, RoadObjectCollection.Position ePosition, float offset)
        {
            RoadObject roadObject = AllocateRoadObject();

            // this collection
            roadObject.collection = this;
            roadObject.typeInt = type;

            switch (type)
            {
                case 0:
                    roadObject.ox = SpriteDimensions.ox_spooky_tree2;
                    roadObject.oy = SpriteDimensions.oy_spooky_tree2;
                    roadObject.fw = SpriteDimensions.fw_spooky_tree2;
                    roadObject.fh = SpriteDimensions.fh_spooky_tree2;
                    // This is the only scale above 1 in these collections. The rocks use 0.55, and
                    // the cacti set none.
                    roadObject.scaleFactor = 2.500f;
                    // Passes 0.0 as the second argument where the desert collections pass 8.0, and
                    // a larger fixed amount of 1.25.
                    roadObject.xOffset = roadObject.xOffset = CalcXOffset(OFFSET_SPOOKY_TREE, 0.0f, offset);
                    // Only leftOfRoad gets the left value. Any other position takes
                    // SHADOW_OFFSET_X_TREE_RIGHT.
                    if (ePosition == RoadObjectCollection.Position.leftOfRoad)
                        roadObject.shadowOffsetX = SHADOW_OFFSET_X_TREE_LEFT;
                    else
                        roadObject.shadowOffsetX = SHADOW_OFFSET_X_TREE_RIGHT;
                    roadObject.shadowOffsetY = SHADOW_OFFSET_Y_TREE;
                    break;
            }

            // if on right of road, invert x position
            if (ePosition == RoadObjectCollection.Position.rightOfRoad)
            {
                // Unlike the desert collections, the right side also sets flipHorizontal, together
                // with the shadow offset chosen above.
                roadObject.invertXPos = true;
                roadObject.flipHorizontal = true;
            }

            return roadObject;
        }
      
    }
}

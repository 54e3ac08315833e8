/*
 * Supplies two desert cactus frames from the desert sheet, placed randomly beside the road. Both
 * the interval and the run length are drawn at random on every call. GetRoadObjectInternal sets
 * only the frame and the X offset, leaving scaleFactor and yOffset as AllocateRoadObject returned
 * them. It also sets invertXPos for the right side.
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
    public class RoadObjectCollectionDesertRoadCacti1 : RoadObjectCollection
    {
	   // PopulateTextureList - load the sprites
        protected override void PopulateTextureList()
        {
            // add sprites
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));
            // Two entries for the two object types. Both name the same sheet, so both refer to the
            // same loaded texture.
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));
        }

        
        // we override this to set up the number of road object types
        public override int NumRoadObjectTypes
        {
            get { return (NUM_OBJECTS); }
        }
		
		/// <summary>
		/// Matches the two cases in GetRoadObjectInternal and the two texture entries.
		/// </summary>
		private const int NUM_OBJECTS = 2;    // number of road object types in derived classes


        // RoadObjectCollectionDesertRoadCacti1 - constructor 
        public RoadObjectCollectionDesertRoadCacti1(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }

        // random placement - for road side objects
        public override bool IsRandomPlacement()
        {
            return (true);
        }

        // GetInterval - return the interval at which objects must start given current road state
        public override int GetInterval()
        {
            int interval = 10;
            // Each call draws a fresh value: 0 gives 30, 1 gives 40, 2 gives 45, 3 gives 55 and 4
            // gives 60. The starting 10 stays only if the result falls outside 0 to 4.
            int random = Game1.rnd.Next(5);
            switch (random)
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

            return (interval); 
        }

        // GetNumberOfSegments - return the number of segments over which objects are placed
        public override int GetNumberOfSegments()
        {
            // Run lengths range from 400 to 2000, against 600 to 2500 for the rocks. The default
            // of 100 again applies only outside 0 to 4.
            int random = Game1.rnd.Next(5);
            int numSegments = 100;
            switch (random)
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

            return (numSegments); 
        }

        // GetRoadObjectInternal - create an instance of road object and return it
        protected override RoadObject GetRoadObjectInternal(int type, RoadObjectCollection.Position ePosition, float offset)
        {
            RoadObject roadObject = AllocateRoadObject();

            // this collection
            roadObject.collection = this;
            roadObject.typeInt = type;

            // Type 0 maps to cactus4 and type 1 to cactus2, not in numeric order. Neither case
            // sets scaleFactor or yOffset, unlike the rock collection.
            switch (type)
            {
                case 0:
                    roadObject.ox = SpriteDimensions.ox_cactus4;
                    roadObject.oy = SpriteDimensions.oy_cactus4;
                    roadObject.fw = SpriteDimensions.fw_cactus4;
                    roadObject.fh = SpriteDimensions.fh_cactus4;
                    // 0.1 and 8.0 are written inline rather than as named constants. Both types
                    // pass the same values to CalcXOffset.
                    roadObject.xOffset = roadObject.xOffset = CalcXOffset(0.1f, 8.0f, offset);
                    break;
                case 1:
                    roadObject.ox = SpriteDimensions.ox_cactus2;
                    roadObject.oy = SpriteDimensions.oy_cactus2;
                    roadObject.fw = SpriteDimensions.fw_cactus2;
                    roadObject.fh = SpriteDimensions.fh_cactus2;
                    roadObject.xOffset = roadObject.xOffset = CalcXOffset(0.1f, 8.0f, offset);
                    break;
            }

            // if on right of road, invert x position
            if (ePosition == RoadObjectCollection.Position.rightOfRoad)
                roadObject.invertXPos = true;

            return roadObject;
        }
	}
}

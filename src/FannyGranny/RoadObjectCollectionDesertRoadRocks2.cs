/*
 * Supplies four desert rock shapes from the desert sheet, spaced at a fixed short interval over a
 * run length picked at random, with random placement switched on. GetInterval and
 * GetNumberOfSegments report the spacing and the run length. GetRoadObjectInternal builds one
 * object for a type index below NumRoadObjectTypes and a side of the road. Each object comes from
 * AllocateRoadObject and takes its frame from SpriteDimensions, plus the shared scale and offsets
 * defined here.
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
    public class RoadObjectCollectionDesertRoadRocks2 : RoadObjectCollection
    {

        // PopulateTextureList - load the sprites
        protected override void PopulateTextureList()
        {
            // add sprites
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));
            // There are four entries, one for each object type, and all name the same sheet. XNA's
            // ContentManager returns the texture it has already loaded when an asset name repeats,
            // so these calls add references rather than new copies.
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));
        }


        // offset to apply to each object
        protected const float OFFSET_ROCKS_X = 0.001f;
        /// <summary>
        /// This value is copied straight into yOffset for all four rock types. The X constant above
        /// and RND_OFFSET_ROCKS below are passed instead as the first two arguments of CalcXOffset.
        /// </summary>
        protected const float OFFSET_ROCKS_Y = 20.0f;
        protected const float RND_OFFSET_ROCKS = 8.0f;

        /// <summary>
        /// Every rock type writes this into scaleFactor, so changing it affects all four together.
        /// </summary>
        const float ROCKS_SCALE = 0.55f;
		
        // we override this to set up the number of road object types
        public override int NumRoadObjectTypes
        {
            get { return (NUM_OBJECTS); }
        }
		
		/// <summary>
		/// Matches the four cases, 0 to 3, in GetRoadObjectInternal and the four texture entries.
		/// Raising it without adding a case leaves the extra type unconfigured.
		/// </summary>
		private const int NUM_OBJECTS = 4;    // number of road object types in derived classes


        // RoadObjectCollectionDesertRoadRocks2 - constructor 
        public RoadObjectCollectionDesertRoadRocks2(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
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
            // Always 5, far shorter than the cactus collection's random 30 to 60.
            return 5;
        }

        // GetNumberOfSegments - return the number of segments over which objects are placed
        public override int GetNumberOfSegments()
        {
            // Next(5) picks one of five run lengths: 0 gives 600, 1 gives 800, and so on up to 4,
            // which gives 2500. The starting 100 survives only if the result falls outside 0 to 4.
            int random = Game1.rnd.Next(5);
            int numSegments = 100;
            switch (random)
            {
                case 0:
                    numSegments = 600;
                    break;
                case 1:
                    numSegments = 800;
                    break;
                case 2:
                    numSegments = 1000;
                    break;
                case 3:
                    numSegments = 1500;
                    break;
                case 4:
                    numSegments = 2500;
                    break;
            }

            return (numSegments); 
        }

        // GetRoadObjectInternal - create an instance of road object and return it
        protected override RoadObject GetRoadObjectInternal(int type, RoadObjectCollection.Position ePosition, float offset)
        {
            // Of the fields set here, invertXPos is only ever set to true. A left-side object
            // keeps whatever value it had when allocated.
            RoadObject roadObject = AllocateRoadObject();

            // this collection
            roadObject.collection = this;
            roadObject.typeInt = type;

            // Each case copies one frame's ox, oy, fw and fh and applies the same scale and
            // offsets. Types 0 to 3 differ only in frame, from rocks2 through rocks5. A type
            // outside 0 to 3 matches no case and leaves these fields as allocated.
            switch (type)
            {
                case 0:
                    roadObject.ox = SpriteDimensions.ox_rocks2;
                    roadObject.oy = SpriteDimensions.oy_rocks2;
                    roadObject.fw = SpriteDimensions.fw_rocks2;
                    roadObject.fh = SpriteDimensions.fh_rocks2;
                    // CalcXOffset receives the fixed and random X constants plus the caller's
                    // offset. All four cases pass identical arguments.
                    roadObject.xOffset = roadObject.xOffset = CalcXOffset(OFFSET_ROCKS_X, RND_OFFSET_ROCKS, offset);
                    roadObject.scaleFactor = ROCKS_SCALE;
                    roadObject.yOffset = OFFSET_ROCKS_Y;
                    break;
                case 1:
                    roadObject.ox = SpriteDimensions.ox_rocks3;
                    roadObject.oy = SpriteDimensions.oy_rocks3;
                    roadObject.fw = SpriteDimensions.fw_rocks3;
                    roadObject.fh = SpriteDimensions.fh_rocks3;
                    roadObject.xOffset = roadObject.xOffset = CalcXOffset(OFFSET_ROCKS_X, RND_OFFSET_ROCKS, offset);
                    roadObject.scaleFactor = ROCKS_SCALE;
                    roadObject.yOffset = OFFSET_ROCKS_Y;
                    break;
                case 2:
                    roadObject.ox = SpriteDimensions.ox_rocks4;
                    roadObject.oy = SpriteDimensions.oy_rocks4;
                    roadObject.fw = SpriteDimensions.fw_rocks4;
                    roadObject.fh = SpriteDimensions.fh_rocks4;
                    roadObject.xOffset = roadObject.xOffset = CalcXOffset(OFFSET_ROCKS_X, RND_OFFSET_ROCKS, offset);
                    roadObject.scaleFactor = ROCKS_SCALE;
                    roadObject.yOffset = OFFSET_ROCKS_Y;
                    break;
                case 3:
                    roadObject.ox = SpriteDimensions.ox_rocks5;
                    roadObject.oy = SpriteDimensions.oy_rocks5;
                    roadObject.fw = SpriteDimensions.fw_rocks5;
                    roadObject.fh = SpriteDimensions.fh_rocks5;
                    roadObject.xOffset = roadObject.xOffset = CalcXOffset(OFFSET_ROCKS_X, RND_OFFSET_ROCKS, offset);
                    roadObject.scaleFactor = ROCKS_SCALE;
                    roadObject.yOffset = OFFSET_ROCKS_Y;
                    break;
            }

            // if on right of road, invert x position
            if (ePosition == RoadObjectCollection.Position.rightOfRoad)
                roadObject.invertXPos = true;

            return roadObject;
        }
    }
}

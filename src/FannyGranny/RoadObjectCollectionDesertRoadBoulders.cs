/*
 * Supplies desert boulder roadside objects: three variants taken from one desert sprite sheet and
 * placed at random. GetInterval and GetNumberOfSegments each return one of five values chosen with
 * equal chance. GetRoadObjectInternal takes a RoadObject from AllocateRoadObject, fills in the
 * variant's fields and offsets, and marks right-side objects for mirrored placement.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ResourcePool;

namespace FannyGranny
{
    class RoadObjectCollectionDesertRoadBoulders: RoadObjectCollection
    {
        const int NUM_OBJECTS = 3;
        /// <summary>
        /// Offsets for type 0: the base x offset and random spread passed to CalcXOffset, and a
        /// fixed y offset.
        /// </summary>
        protected const float OFFSET_BOULDERS_X = 0.8f;
        protected const float OFFSET_BOULDERS_Y = 20;
        protected const float RND_OFFSET_BOULDERS = 6;

        public override int NumRoadObjectTypes
        {
            get { return NUM_OBJECTS; }
        }

        public RoadObjectCollectionDesertRoadBoulders(Game1 theGame, Pool<RoadObject> pool)
            : base(theGame, pool)
        {

        }
        
        /// <summary>
        /// Next(5) yields 0 to 4, so each of 60, 80, 100, 120 and 200 has a one-in-five chance; the
        /// starting value of 10 is always replaced.
        /// </summary>
        public override int GetInterval()
        {
            int i = 10;
            switch (Game1.rnd.Next(5))
            {
                case 0:
                    i = 60;
                    break;
                case 1:
                    i = 80;
                    break;
                case 2:
                    i = 100;
                    break;
                case 3:
                    i = 120;
                    break;
                case 4:
                    i = 200;
                    break;
            }
            return i;
        }

        public override bool IsRandomPlacement()
        {
            return true;
        }

        /// <summary>
        /// Follows the same pattern: 600, 800, 1000, 1500 or 2500, each with a one-in-five chance.
        /// </summary>
        public override int GetNumberOfSegments()
        {
            int n = 100;
            switch (Game1.rnd.Next(5))
            {
                case 0:
                    n = 600;
                    break;
                case 1:
                    n = 800;
                    break;
                case 2:
                    n = 1000;
                    break;
                case 3:
                    n = 1500;
                    break;
                case 4:
                    n = 2500;
                    break;
            }
            return n;
        }
        
        /// <summary>
        /// Adds the same sheet three times, giving a list length that matches NUM_OBJECTS.
        /// </summary>
        protected override void PopulateTextureList()
        {
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));
        }

        /// <summary>
        /// Type 0 has its own size values and the fixed y offset. Types 1 and 2 share fw, fh and
        /// their CalcXOffset arguments, and differ only in ox. Any other type returns an object
        /// with only collection and typeInt set.
        /// </summary>
        protected override RoadObject GetRoadObjectInternal(int type, Position ePosition, float offset)
        {
            RoadObject ro = AllocateRoadObject();
	        ro.collection = this;
	        ro.typeInt = type;
	        switch (type)
	        {
	            case 0:
		            ro.ox = 0;
		            ro.oy = 720;
		            ro.fw = 372;
		            ro.fh = 199;
		            ro.xOffset = CalcXOffset(OFFSET_BOULDERS_X, RND_OFFSET_BOULDERS, offset);
					ro.yOffset = OFFSET_BOULDERS_Y;
		            break;
	            case 1:
		            ro.ox = 985;
		            ro.oy = 720;
		            ro.fw = 162;
		            ro.fh = 223;
		            ro.xOffset = CalcXOffset(0.1f, 8, offset);
		            break;
	            case 2:
		            ro.ox = 823;
		            ro.oy = 720;
		            ro.fw = 162;
		            ro.fh = 223;
		            ro.xOffset = CalcXOffset(0.1f, 8, offset);
		            break;	
            }

	        //mirror if it's on the right
	        if (ePosition == Position.rightOfRoad)
	        {
		        // Right-side boulders get only invertXPos; unlike the pumpkins, flipHorizontal is
		        // not set.
		        ro.invertXPos = true;
	        }

	        return ro;
        }		
    }
}

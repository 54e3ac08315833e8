/*
 * Describes three desert cactus road objects taken from different regions of the same desert
 * sheet, placed at random along the road. The base collection draws a random interval and run
 * length from it, and GetRoadObjectInternal fills an allocated RoadObject with the chosen type's
 * source values and road side.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FannyGranny
{
    public class RoadObjectCollectionDesertRoadCacti4 : RoadObjectCollection
    {
        private const int NUM_OBJECTS = 3;

        public override int NumRoadObjectTypes
        {
            get
            {
                return NUM_OBJECTS;
            }
        }

        public RoadObjectCollectionDesertRoadCacti4(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }

        /// <summary>
        /// The same sheet is added once per type index, three entries in all, so the list length
        /// matches NUM_OBJECTS.
        /// </summary>
        protected override void PopulateTextureList()
        {

            // 0
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));

            // 1
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));

            // 2
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));

        }

        public override bool IsRandomPlacement()
        {
            return true;
        }

        public override int GetInterval()
        {
            int ret = 10;

            // Results 0 to 4 give an interval of 30, 40, 45, 55 or 60; the default 10 remains only
            // for a result outside that range.
            int val = Game1.rnd.Next(5);

            switch (val)
            {
                case 0:
                    ret = 30;
                    break;
                case 1:
                    ret = 40;
                    break;
                case 2:
                    ret = 45;
                    break;
                case 3:
                    ret = 55;
                    break;
                case 4:
                    ret = 60;
                    break;
            }

            return ret;
        }

        public override int GetNumberOfSegments()
        {
            // Results 0 to 4 give 400, 600, 800, 1000 or 2000 segments; 100 remains only for a
            // result outside that range.
            int val = Game1.rnd.Next(5);
            int min = 100;
            switch (val)
            {
                case 0:
                    min = 400;
                    break;
                case 1:
                    min = 600;
                    break;
                case 2:
                    min = 800;
                    break;
                case 3:
                    min = 1000;
                    break;
                case 4:
                    min = 2000;
                    break;
            }

            return min;
        }

        protected override RoadObject GetRoadObjectInternal(int type, RoadObjectCollection.Position ePosition, float offset)
        {
            // Fields not set below keep whatever AllocateRoadObject leaves in them.
            RoadObject roadObj = AllocateRoadObject();
            roadObj.collection = this;
            roadObj.typeInt = type;

            // The three types differ only in ox, oy and fh; a type outside 0 to 2 leaves all of
            // these and xOffset as allocated.
            switch (type)
            {
                case 0:
                    roadObj.ox = 985;
                    roadObj.oy = 720;
                    roadObj.fw = 162;
                    roadObj.fh = 223;
                    // Every type passes the same first two arguments to CalcXOffset, so only the
                    // caller's offset changes the result.
                    roadObj.xOffset = CalcXOffset(0.1f, 8, offset);
                    break;
                case 1:
                    roadObj.ox = 1147;
                    roadObj.oy = 760;
                    roadObj.fw = 162;
                    roadObj.fh = 222;
                    roadObj.xOffset = CalcXOffset(0.1f, 8, offset);
                    break;
                case 2:
                    roadObj.ox = 1309;
                    roadObj.oy = 760;
                    roadObj.fw = 162;
                    roadObj.fh = 222;
                    roadObj.xOffset = CalcXOffset(0.1f, 8, offset);
                    break;
            }

            // Only rightOfRoad sets invertXPos; the other positions leave it as allocated.
            switch (ePosition)
            {
                case RoadObjectCollection.Position.rightOfRoad:
                    roadObj.invertXPos = true;
                    break;
            }

            return roadObj;
        }
    }
}

/*
 * Describes a single desert cactus road object cut from the desert sheet. The base collection asks
 * it for a random spacing interval and a random run length in segments, and GetRoadObjectInternal
 * fills a RoadObject from the base allocator with the sprite's source values and road side.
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
    public class RoadObjectCollectionDesertRoadCacti3 : RoadObjectCollection
    {
        private const int NUM_OBJECTS = 1;

        public override int NumRoadObjectTypes
        {
            get
            {
                return NUM_OBJECTS;
            }
        }

        public RoadObjectCollectionDesertRoadCacti3(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }

        protected override void PopulateTextureList()
        {
            // One texture entry for the one type that NUM_OBJECTS declares.
            listTextures.Add(theGame.Content.Load<Texture2D>("images/desert_sheet"));

        }

        public override bool IsRandomPlacement()
        {
            return true;
        }

        public override int GetInterval()
        {
            int ret = 10;

            // Each result from 0 to 4 replaces the default 10, giving an interval of 30, 40, 45,
            // 55 or 60; only a result outside that range would keep 10.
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
            // Results 0 to 4 give 400, 600, 800, 1000 or 2000 segments; 100 stays only for a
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
            // Allocation goes through the base class, so fields this method does not set keep
            // whatever AllocateRoadObject leaves in them.
            RoadObject roadObj = AllocateRoadObject();
            roadObj.collection = this;
            roadObj.typeInt = type;

            // Only type 0 is handled; any other type leaves ox, oy, fw, fh and xOffset as
            // allocated.
            switch (type)
            {
                case 0:
                    roadObj.ox = 1309;
                    roadObj.oy = 760;
                    roadObj.fw = 162;
                    roadObj.fh = 222;
                    roadObj.xOffset = CalcXOffset(0.1f, 8, offset);
                    break;
            }

            // Only rightOfRoad sets invertXPos; every other position leaves it as allocated.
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

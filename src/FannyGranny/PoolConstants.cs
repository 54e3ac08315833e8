/*
 * Holds compile-time sizes for the game's object pools and buffers, read as PoolConstants members.
 * Being const, the values are copied into each caller at compile time, so changing one needs those
 * callers rebuilt.
 */
using ResourcePool;
using BelnoTor;

namespace FannyGranny
{
    class PoolConstants
    {
        private const int modifier = 2;

        public const int roadObjectSpritesCapacity = 2000;
        public const int roadObjectsListCapacity = 4000;
        public const int roadObjectsCapacity = 4000;
        public const int roadItemInfoCapacity = 20;
        public const int roadItemCrashSpriteCapacity = 10;
        public const int roadItemSpriteCapacity = 400;
        public const int roadItemRemovalSpriteCapacity = 100;
        public const int roadSpriteBufferCapacity = 1024;
        public const int roadItemBufferCapacity = 100;
        public const int floatingScoresCapacity = 200;
        public const int rumblersCapacity = 12;
    }
}

/*
 * Keeps the road's cars and pickups in a fixed table of 2000 wrapped segment slots, each holding
 * 50 reusable RoadItemInfo records, plus a per-slot live count that lets scans skip empty slots
 * and stop early. Generators take a record from a pool and fill it, then AddRoadItemInfo copies it
 * into a free slot and hands the pooled record back. Update moves items by their speed, re-files
 * those whose segment changed and drops those too far from the player. Crash and removal sprites
 * run their own short animations. Construction, Initialize and LoadContent must all run before any
 * item is generated, because the slots and textures are created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using BelnoTor;

namespace FannyGranny
{
    /// <summary>
    /// The pickup tables, pickup textures and id counter are static, so every instance shares them,
    /// and a later LoadContent reassigns the pickup textures for all instances.
    /// </summary>
    public class RoadItems
    {
        /// <summary>
        /// Define the various item types that can be added to the road. Note that the order of the items here is the
        /// actual order of the items in arrayMapSpecialPickups
        /// </summary>
        public enum eItemType
        {
            // no need to assign specific values as they get a sequential value from the first value defined
            // These values map the ItemType in the Map to the actual type here

            /// <summary>
            /// Don't change this - this is first because the real mapping starts from here and should correspond to
            /// the ItemType numbering in the maps
            /// </summary>
            ORANGE_CAR = 0, 
            RED_CAR, 
            GREEN_CAR, 
            BLUE_CAR, 
            PURPLE_CAR, 
            PINK_CAR, 

            /// <summary>
            /// Don't change this - this is last in the above set that correspond to the ItemType numbering in the maps
            /// </summary>
            YELLOW_CAR,

            // Specials - these values should correspond to the actual values used in the mapping data in RoadMaps
            SPECIAL_PICKUP_HEART,
            /// <summary>
            /// With SPECIAL_PICKUP_HEART at 7, the fourteen special types span 7 to 20. The special
            /// pickup tables and offsetSpecialPickupItemTypes rely on that range.
            /// </summary>
            SPECIAL_PICKUP_SMILEY,
            SPECIAL_PICKUP_BANANA,
            SPECIAL_PICKUP_BURGER,
            SPECIAL_PICKUP_CARROT,
            SPECIAL_PICKUP_CHEESE,
            SPECIAL_PICKUP_DONUT,
            SPECIAL_PICKUP_PIZZA,
            SPECIAL_PICKUP_APPLE,
            SPECIAL_PICKUP_GOLDBARS,
            SPECIAL_PICKUP_RUBIK,
            SPECIAL_PICKUP_GEMRED,
            SPECIAL_PICKUP_GEMBLUE,
            SPECIAL_PICKUP_STAR,

            /// <summary>
            /// SCORE_PICKUP_HEART has the value 21, which is why offsetScorePickupItemTypes is 21.
            /// The seven score types run from 21 to 27 in the same order as
            /// arrScorePickupItemTypes.
            /// </summary>
            SCORE_PICKUP_HEART,
            SCORE_PICKUP_SMILEY,
            SCORE_PICKUP_GOLDBARS,
            SCORE_PICKUP_RUBIK,
            SCORE_PICKUP_GEMRED,
            SCORE_PICKUP_GEMBLUE,
            SCORE_PICKUP_STAR,

            /// <summary>
            /// BOOST_PICKUP_BANANA has the value 28, matching offsetBoostPickupItemTypes. The boost
            /// types run from 28 to 34 in the order of arrBoostPickupItemTypes.
            /// </summary>
            BOOST_PICKUP_BANANA,
            BOOST_PICKUP_BURGER,
            BOOST_PICKUP_CARROT,
            BOOST_PICKUP_CHEESE,
            BOOST_PICKUP_DONUT,
            BOOST_PICKUP_PIZZA,
            BOOST_PICKUP_APPLE,

            /// <summary>
            /// LENGTH is 35, the size given to arrayMapSpecialPickups and
            /// arrayMapSpecialPickupsToMaster, so any real item value can index those two tables.
            /// </summary>
            LENGTH
        };

        /// <summary>
        /// Lane values 0 to 2 match the Next(3) rolls the generators switch on, and each lane pairs
        /// with LEFT_LANE, MID_LANE or RIGHT_LANE for xPosDelta.
        /// </summary>
        public enum eLane
        {
            LEFT,
            MID,
            RIGHT
        }

        const int NUM_LANES = 3;

        /// <summary>
        /// GetCarSprite always applies this scale to car sprites, and CreateTrafficInfo also passes
        /// it as the shadow scale, where it multiplies SHADOW_Y_OFFSET.
        /// </summary>
        const float originalCarScale = 0.44f;

        // these differ depending on render width
        const float LEFT_LANE = 0.0f;
        /// <summary>
        /// Lane positions are stored in xPosDelta as fractions: 0, one third and two thirds.
        /// </summary>
        const float MID_LANE = 0.333333f;
        const float RIGHT_LANE = 0.666666f;
        /// <summary>
        /// Segment numbers are taken modulo this value to pick one of 2000 slot arrays. Segments 5
        /// and 2005 therefore share a slot array, and lookups compare ri.segment to tell them
        /// apart.
        /// </summary>
        const int MAX_MAP_SIZE = 2000;
        /// <summary>
        /// Number of preallocated RoadItemInfo slots per wrapped segment, and AddRoadItemInfo needs
        /// a free one. The same 50 is also the cut-off for the 0 to 99 rolls that pick a direction
        /// for crash and removal sprites, so 51 of the 100 outcomes pick the first direction.
        /// </summary>
        const int MAX_NUM_CARS_PER_SEGMENT = 50;

        /// <summary>
        /// Ids come from GetNextRoadItemInfoId and cycle through 0 to 499. Two live items can share
        /// an id once 500 have been created.
        /// </summary>
        public const int MAX_ROAD_ITEM_ID = 500;
        const int moduloDebug = 500;

        /// <summary>
        /// Update drops an item once the player's world position is more than 600 past it, or once
        /// the item is more than 5600 beyond the player.
        /// </summary>
        const int MAX_DISTANCE_FROM_PLAYER_INFRONT = 600;
        const int MAX_DISTANCE_FROM_PLAYER_BEHIND = 5600;

        const int MINIMUM_DISTANCE = 1000;
        const float SPEED_SLOW = 1f;
        const float SPEED_FAST = 4f;
        const float SPEED_MED = 2f;

        const int TRAFFIC_DISTANCE_MIN = 800;
        const int TRAFFIC_DISTANCE_MAX = 1000;

        /// <summary>
        /// Starting scale of crash sprites. Update lowers it by 0.82 divided by carCrashZoomSpeed
        /// each second, so a crash sprite lasts 1.5 seconds.
        /// </summary>
        const float originalCrashCarScale = 0.82f;

        /// <summary>
        /// AddCrashSprite adds these to the crash position before it initialises the crash sprite.
        /// </summary>
        const float CAR_CRASH_OFFSET_X = -8.0f;
        const float CAR_CRASH_OFFSET_Y = -66.0f;
        /// <summary>
        /// Copied into numCarTypes. CreateTrafficInfo rolls 0 to 6, and each result is both a car
        /// enum value and an index into arrTrafficColours.
        /// </summary>
        const int NUM_CAR_TYPES = 7;

        /// <summary>
        /// These are a collection of crazy random objects we speacial boost to the player
        /// </summary>
        private static eItemType[] arrayMapSpecialPickups = new eItemType[35];
        /// <summary>
        /// This maps the eItemType to the Master Type eg SCORE_PICKUP or BOOST PICKUP
        /// </summary>
        private static eMasterType[] arrayMapSpecialPickupsToMaster = new eMasterType[35];
        /// <summary>
        /// The counter is static, so the id sequence continues across instances and levels instead
        /// of restarting.
        /// </summary>
        static int nextRoadItemInfoId = 0;

        /// <summary>
        /// This order matches the enum from 7 to 20 and the scale, y-offset, origin, frame and
        /// texture tables, so one index selects a consistent set. CreateSpecialPickupInfo rolls
        /// that index.
        /// </summary>
        private static eItemType[] arrSpecialPickupItemTypes =
        {
            eItemType.SPECIAL_PICKUP_HEART, 
            eItemType.SPECIAL_PICKUP_SMILEY,
            eItemType.SPECIAL_PICKUP_BANANA,
            eItemType.SPECIAL_PICKUP_BURGER,
            eItemType.SPECIAL_PICKUP_CARROT,
            eItemType.SPECIAL_PICKUP_CHEESE,
            eItemType.SPECIAL_PICKUP_DONUT,
            eItemType.SPECIAL_PICKUP_PIZZA,
            eItemType.SPECIAL_PICKUP_APPLE,
            eItemType.SPECIAL_PICKUP_GOLDBARS,
            eItemType.SPECIAL_PICKUP_RUBIK,
            eItemType.SPECIAL_PICKUP_GEMRED,
            eItemType.SPECIAL_PICKUP_GEMBLUE,
            eItemType.SPECIAL_PICKUP_STAR
        };
        /// <summary>
        /// Indexed like arrSpecialPickupItemTypes. CreateSpecialPickupInfo copies the value into
        /// originalScale, and GetSpecialPickupSprite sets it on the sprite.
        /// </summary>
        private static float[] arrSpecialPickupScales =
        {
             
            2.5f, // heart
            2.5f, // smiley
            3, // banana 
            4, // burger 
            3, // carrot 
            3, // cheese 
            3, // donut 
            3, // pizza 
            3, // apple
            3, // gold bars
            3, // rubik
            3, // red
            3, // blue
            3 // star 
        };
        /// <summary>
        /// Copied into yOffset, and the generators set shadowOffsetY to its negation. For example,
        /// banana's -80 gives a shadow offset of 80.
        /// </summary>
        private static int[] arrSpecialPickupYOffsets =
        {

            -100, -120, -80, -60, -50, -80, -80,-80, -100, -60, -60,-60, -60, -60 // yOffsets 
        };
        /// <summary>
        /// GetSpecialPickupSprite copies these into the sprite's origin. Several entries repeat
        /// those in the boost and score tables because all pickups load the same mixed_sheet1
        /// image.
        /// </summary>
        private static Point[] arrSpecialPickupOxy =
        {
            new Point( 0,0 ),//    heart; 166x154 
            new Point( 1956,0 ),// smiley 160x156
            new Point( 0, 620 ),// banana 124x155
            new Point( 996,0 ),// burger 124x154
            new Point( 960, 312 ),// carrot 116x154
            new Point( 960, 624 ),// cheese 118x154
            new Point( 0, 932 ),// donut 142x154
            new Point( 960, 1248 ),// pizza 114x154
            new Point( 0, 308 ),// apple 107x154
            new Point( 960, 936 ),// gold bars 156x154
            new Point( 960, 1560 ),// rubik  156x154
            new Point( 0, 1556 ),// red gem 154x154
            new Point( 0, 1244 ),// blue gem 154 x154
            new Point( 1920, 312 ) //star 142x154
        };
        /// <summary>
        /// Frame width and height that Sprite.Init receives for each special pickup, at the same
        /// index as the other special tables.
        /// </summary>
        private static Point[] arrSpecialPickupFwh =
        {
            new Point(166,154),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156)
        };
        /// <summary>
        /// number of frames taken for the anmiation
        /// </summary>
        private static Point[] arrSpecialPickupNFwh =
        {
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2)
        };

        const float SPECIAL_PICKUP_FACTOR = 5; // this is downscaled by 0.1 in the code where it is used
        // be careful here! The first randomness is half of this delay but the rest is full range!!
        const float SPECIAL_PICKUP_DELAY_UNITS = 3000; // = 2 segments
        /// <summary>
        /// Once a special pickup is placed at y, GenerateSpecialPickup ignores further calls until
        /// the road reaches y + 15000.
        /// </summary>
        const float SPECIAL_PICKUP_MIN_DISTANCE = 15000; // it will NEVER get closer than this

        /// <summary>
        /// Gate for GenerateSpecialPickup. It starts at 15000, so no special pickup can appear
        /// earlier on the road.
        /// </summary>
        float nextSpecialPickupWorldPos = SPECIAL_PICKUP_MIN_DISTANCE;
        /// <summary>
        /// Zero means no delay has been rolled yet. Otherwise it holds the absolute world Y the
        /// road must reach before the pickup is placed.
        /// </summary>
        float nextSpecialPickupRandomDelayDistance;

        public int EndSegment { get { return endSegment; } set{ endSegment = value; } }
        public int StartSegment { get { return startSegment; } set { startSegment = value; } }
        /// <summary>
        /// Initialize sets this, and CalcSegmentNum divides by it, so it must be non-zero before
        /// any item is generated.
        /// </summary>
        public int RoadSegmentSize { get { return roadSegmentSize; } set { roadSegmentSize = value; } }
        
        int numActiveRoadItems;
        int numUpdates;
        int maxArraySize;
        int maxMapIterations;
        int maxArrayIterations;
        int currentMinTrafficDistance;

        /// <summary>
        /// The boost tables are indexed by item value minus 28. Their order must match
        /// BOOST_PICKUP_BANANA through BOOST_PICKUP_APPLE and arrBoostPickupTextures.
        /// </summary>
        private static eItemType[] arrBoostPickupItemTypes =
        {
            eItemType.BOOST_PICKUP_BANANA, 
            eItemType.BOOST_PICKUP_BURGER, 
            eItemType.BOOST_PICKUP_CARROT, 
            eItemType.BOOST_PICKUP_CHEESE, 
            eItemType.BOOST_PICKUP_DONUT, 
            eItemType.BOOST_PICKUP_PIZZA, 
            eItemType.BOOST_PICKUP_APPLE
        };

        private static float[] arrBoostPickupScales =
        {
            0.6f, 
            0.5f, 
            0.6f, 
            0.5f, 
            0.5f, 
            0.5f,
            0.5f
        };

        private static int[] arrBoostPickupYOffsets = 
        {
            -100, // banana 
            -100, // burger 
            -100, // carrot 
            -100, // cheese 
            -100, // donut 
            -100, // pizza 
            -100 // apple
        };

        private static Point[] arrBoostPickupOxy =
        {
            new Point( 0, 620 ),// banana 124x155
            new Point( 996,0 ),// burger 124x154
            new Point( 960, 312 ),// carrot 116x154
            new Point( 960, 624 ),// cheese 118x154
            new Point( 0, 932 ),// donut 142x154
            new Point( 960, 1248 ),// pizza 114x154
            new Point( 0, 308 )// apple 107x154
        };
        private static Point[] arrBoostPickupFwh =
        {
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156)
        };
        /// <summary>
        /// number of frames taken for the anmiation
        /// </summary>
        private static Point[] arrBoostPickupNFwh =
        {
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2)
        };

        /// <summary>
        /// Each boost or score burst places 80 items, 200 units apart, starting 1500 past the
        /// trigger. A burst triggered at y therefore spans y + 1500 to y + 1500 + 79 × 200 = y +
        /// 17300.
        /// </summary>
        public const int BOOST_PICKUPS_NUM = 80;
        const int BOOST_PICKUPS_OFFSET_START = 1500;
        const int BOOST_PICKUPS_GAP = 200;

        public const int SCORE_PICKUPS_NUM = 80;
        const int SCORE_PICKUPS_OFFSET_START = 1500;
        const int SCORE_PICKUPS_GAP = 200;

        // first eItemType value of each pickup group
        const int offsetSpecialPickupItemTypes = 7;
        /// <summary>
        /// These offsets turn an item value into a table index. For example, SCORE_PICKUP_GEMRED
        /// (25) minus 21 gives index 4.
        /// </summary>
        const int offsetBoostPickupItemTypes = 28;
        const int offsetScorePickupItemTypes = 21;

        /// <summary>
        /// The score tables are indexed by item value minus 21 and follow SCORE_PICKUP_HEART
        /// through SCORE_PICKUP_STAR, matching arrScorePickupTextures.
        /// </summary>
        private static eItemType[] arrScorePickupItemTypes =
        {
            eItemType.SCORE_PICKUP_HEART, 
            eItemType.SCORE_PICKUP_SMILEY,
            eItemType.SCORE_PICKUP_GOLDBARS,
            eItemType.SCORE_PICKUP_RUBIK,
            eItemType.SCORE_PICKUP_GEMRED,
            eItemType.SCORE_PICKUP_GEMBLUE,
            eItemType.SCORE_PICKUP_STAR
        };

        private static float[] arrScorePickupScales =
        {
            0.4f,
            0.4f, 
            0.5f, 
            0.5f, 
            0.5f, 
            0.5f, 
            0.5f
        };

        private static int[] arrScorePickupYOffsets = 
        {
            -100, // heart
            -100, // smiley
            -100, // gold bars
            -100, // rubik
            -100,//  red gem 
            -100, // blue gem 
            -100 // star 
        };
        private static Point[] arrScorePickupOxy =
        {
            new Point( 0,0 ),//    heart; 166x154 
            new Point( 1956,0 ),// smiley 160x156
            new Point( 960, 936 ),// gold bars 156x154
            new Point( 960, 1560 ),// rubik  156x154
            new Point( 0, 1556 ),// red gem 154x154
            new Point( 0, 1244 ),// blue gem 154 x154
            new Point( 1920, 312 ) //star 142x154
        };
        private static Point[] arrScorePickupFwh =
        {
            new Point(166,154),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156),
            new Point(160,156)
        };
        /// <summary>
        /// number of frames taken for the anmiation
        /// </summary>
        private static Point[] arrScorePickupNFwh =
        {
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2),
            new Point(6,2)
        };
        /// <summary>
        /// Animation speeds for the two shared animators. All special pickups share one animator
        /// and all boost and score pickups share the other, so items in a group animate in step.
        /// </summary>
        const float ANIM_SPEED_SPECIAL_PICKUPS = 0.08f;
        const float ANIM_SPEED_BOOST_PICKUPS = 0.08f;
        /// <summary>
        /// Removal sprites launch at ±400 in X and -800 in Y. Each update adds 1000 × seconds to
        /// the Y speed, so it reaches zero after 0.8 s. The sprite is pooled once its Y passes 730.
        /// </summary>
        const float SPEED_REMOVAL_SPRITE_X = 400f;
        const float SPEED_REMOVAL_SPRITE_Y = -800;
        const float GRAVITY_REMOVAL_SPRITE = 1000f;
        const float MAX_REMOVAL_SPRITE_Y = 730;
        const int SPEED_ANIM_REMOVAL_SPRITE = 2;
        /// <summary>
        /// Defaults for RoadItemInfo's shadow fields, which Reset restores.
        /// </summary>
        const float DEFAULT_SHADOW_OFFSET_X = -40;
        const float DEFAULT_SHADOW_OFFSET_Y = -10;
        const float DEFAULT_SHADOW_ZOOM_Y = 0.08f;
        const int SHADOW_Y_OFFSET = 2;





        /// <summary>
        /// Record for one road item. The 2000 × 50 slot records are allocated once and reused:
        /// inUse marks a live slot, and the pooled records that generators fill are copied in with
        /// Clone rather than stored.
        /// </summary>
        public class RoadItemInfo
        {
            public float originalScale = 1f;

            public float shadowZoomX = 1;
            public float shadowZoomY = DEFAULT_SHADOW_ZOOM_Y;

            public float shadowOffsetX = DEFAULT_SHADOW_OFFSET_X;
            public float shadowOffsetY = DEFAULT_SHADOW_OFFSET_Y;

            public Rectangle? shadowSourceRect;

            // Members
            public string debugHint;
            /// <summary>
            /// Lane position as a fraction (0, 1/3 or 2/3), taken from the lane constants.
            /// </summary>
            public float xPosDelta;
            /// <summary>
            /// Position along the road. Update adds speed to it each call, and CalcSegmentNum
            /// derives segment from it.
            /// </summary>
            public float yWorldPos;
            public float xDrawPos;
            public float yDrawPos;
            public float scale;
            public int id;
            public eItemType itemType;
            public eMasterType masterType;
            public Color colour;
            public float speed;
            /// <summary>
            /// Unwrapped segment number. The slot array index is segment % 2000, and this full
            /// value separates segments that share a slot.
            /// </summary>
            public int segment;
            public float lastVisibleDrawPos;
            public float lastYMax;
            public int hiddenCounter;
            /// <summary>
            /// True while the record occupies a live slot. Every scan in this class skips records
            /// where it is false.
            /// </summary>
            public bool inUse;
            public RoadObjectAnimator roAnimator;
            public float yOffset;
            public float xOffset;
            public float shadowRotationRadians;
            public Sprite sprite;
            public Sprite shadowSprite;
            public eLane lane;
            public int numTimesDrawn;
            /// <summary>
            /// IsCleanPass sets this when it counts a car, so each car is counted at most once
            /// until Reset clears it.
            /// </summary>
            public bool isCleanPass;

            /// <summary>
            /// Copies every field except debugHint. References such as sprite, shadowSprite and
            /// roAnimator are shared, not duplicated, so the destination slot takes over the
            /// source's sprites.
            /// </summary>
            public void Clone( RoadItemInfo source )
            {
                this.xPosDelta = source.xPosDelta;
                this.yWorldPos = source.yWorldPos;
                this.xDrawPos = source.xDrawPos;
                this.yDrawPos = source.yDrawPos;
                this.scale = source.scale;
                this.id = source.id;
                this.itemType = source.itemType;
                this.masterType = source.masterType;
                this.colour = source.colour;
                this.speed = source.speed;
                this.segment = source.segment;
                this.lastVisibleDrawPos = source.lastVisibleDrawPos;
                this.lastYMax = source.lastYMax;
                this.hiddenCounter = source.hiddenCounter;
                this.inUse = source.inUse;
                this.roAnimator = source.roAnimator;
                this.yOffset = source.yOffset;
                this.xOffset = source.xOffset;
                this.shadowZoomX = source.shadowZoomX;
                this.shadowZoomY = source.shadowZoomY;
                this.shadowOffsetX = source.shadowOffsetX;
                this.shadowOffsetY = source.shadowOffsetY;
                this.shadowRotationRadians = source.shadowRotationRadians;
                this.shadowSourceRect = source.shadowSourceRect;
                this.originalScale = source.originalScale;
                this.sprite = source.sprite;
                this.shadowSprite = source.shadowSprite;
                this.lane = source.lane;
                this.numTimesDrawn = source.numTimesDrawn;
                this.isCleanPass = source.isCleanPass;
            }

            /// <summary>
            /// Restores the slot defaults: orange colour, ORANGE_CAR and CAR types, and the default
            /// shadow values. It also drops the sprite and animator references. AddRoadItemInfo
            /// calls it before pooling a record, so the pooled copy no longer refers to sprites the
            /// slot now owns.
            /// </summary>
            public void Reset()
            {
                this.xPosDelta = 0;
                this.yWorldPos = 0;
                this.xDrawPos = 0;
                this.yDrawPos = 0;
                this.scale = 1;
                this.id = 0;
                this.itemType = eItemType.ORANGE_CAR;
                this.masterType = eMasterType.CAR;
                this.colour = new Color( 241, 120, 0 );
                this.speed = 0;
                this.segment = 0;
                this.lastVisibleDrawPos = 0;
                this.lastYMax = 0;
                this.hiddenCounter = 0;
                this.inUse = false;
                this.roAnimator = null;
                this.yOffset = 0;
                this.xOffset = 0;
                this.shadowZoomX = 1;
                this.shadowZoomY = DEFAULT_SHADOW_ZOOM_Y;
                this.shadowOffsetX = DEFAULT_SHADOW_OFFSET_X;
                this.shadowOffsetY = DEFAULT_SHADOW_OFFSET_Y;
                this.shadowRotationRadians = 0;
                this.shadowSourceRect = null;
                this.originalScale = 1.0f;
                this.sprite = null;
                this.shadowSprite = null;
                this.lane = eLane.LEFT;
                this.numTimesDrawn = 0;
                this.isCleanPass = false;
            }

            /// <summary>
            /// Building roadinfo list for nice print statements
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return "id" + this.id + ", segment: " + segment + ", yWorldPos:" + this.yWorldPos + ", colour: " + this.colour;
            }
        };

        /// <summary>
        /// New crash sprites move at this velocity or its X mirror. carCrashZoomSpeed is the number
        /// of seconds a crash sprite takes to shrink from 0.82 to zero.
        /// </summary>
        Vector2 carCrashSpeed = new Vector2( 600, -100 );
        float carCrashZoomSpeed = 1.5f;
        /// <summary>
        /// Live crash sprites. Update collects finished ones in listRemoveCrashSprites first,
        /// because a List cannot be changed while foreach walks it.
        /// </summary>
        List<AutomatedSprite> listCurrentCrashSprites = new List<AutomatedSprite>(10);
        List<AutomatedSprite> listRemoveCrashSprites = new List<AutomatedSprite>(10);

        #region road objects animator
        RoadObjectAnimator roAnimatorSpecialPickups = new RoadObjectAnimator( 12, ANIM_SPEED_SPECIAL_PICKUPS );
        RoadObjectAnimator roAnimatorBoostAndScorePickups = new RoadObjectAnimator(12, ANIM_SPEED_BOOST_PICKUPS);
        #endregion
        /// <summary>
        /// Same two-list pattern for removal sprites: UpdateRemovalSprites fills listRemove, then
        /// removes and pools those sprites after the walk.
        /// </summary>
        List<Sprite> listRemovalSprites = new List<Sprite>(200);
        List<Sprite> listRemove = new List<Sprite>(100);
        /// <summary>
        /// The index matches car enum values 0 to 6 (orange, red, green, blue, purple, pink,
        /// yellow), so CreateTrafficInfo uses one roll for both type and colour.
        /// </summary>
        Color[] arrTrafficColours =
        {
                // Oranges to Reds
               new Color(241, 120, 0), new Color( 241, 0, 0 ),

               // Greens
               new Color(0, 241, 20),

               // Blues / Purples / Purpley Pinks
               new Color(0, 48, 242), new Color( 129, 0, 241 ), new Color( 237, 0, 241 ),

               // Yellows 
               new Color( 230, 242, 0 )
           };

        /// <summary>
        /// Holds 2000 slot arrays of 50 records each, created by InitialiseMap. The entries are
        /// null until Initialize runs, which GetRoadItemInfoForSegments checks for.
        /// </summary>
        RoadItemInfo[][] mapSegmentToRoadItemInfo = new RoadItemInfo[MAX_MAP_SIZE][];

        /// <summary>
        /// we keep one list around that we can re-use for faster lookups
        /// </summary>
        List<RoadItemInfo> listRoadItemInfo = new List<RoadItemInfo>(50);
        /// <summary>
        /// Holds records whose segment changed during Update's scan. Re-filing them after the scan
        /// keeps an item moved into a later slot from being visited and moved again in the same
        /// frame.
        /// </summary>
        List<RoadItemInfo> listAddNewSegment = new List<RoadItemInfo>(50);

        /// <summary>
        /// Live record count per wrapped slot. AddRoadItemInfo raises it and RemoveRoadItem or
        /// Update lowers it. Scans use it to skip empty slots and to stop early.
        /// </summary>
        int[] arrSegNumToRoadItems = new int[ MAX_MAP_SIZE ];

        /// <summary>
        /// Pool of temporary records that generators fill before AddRoadItemInfo copies them into
        /// slots and returns them here.
        /// </summary>
        ResourcePool.Pool<RoadItemInfo> poolRoadItemInfo;

        ResourcePool.Pool<AutomatedSprite> poolRoadItemSprites;

        ResourcePool.Pool<AutomatedSprite> poolCrashSprites;

        // this is where stuff gets drawn from!
        int lastYposTrafficAllocated = 1;

        /// <summary>
        /// lastYposTrafficAllocated holds the world Y of the last traffic row, and
        /// GenerateTrafficDynamic waits until yWorldPos is at least currentMinTrafficDistance
        /// beyond it. These per-difficulty tables are indexed by (int)theGame.Options.Difficulty
        /// and have four entries each.
        /// </summary>
        int[] arrTrafficMinDistance = new int[] { 1000, 800, 650, 650};
        int[] arrTrafficMaxDistance = new int[] { 1200, 800, 700, 700};

        /// <summary>
        /// The generation and multi-car rolls are over 10 × these values. For example, chance 20
        /// gives Next(200), and a row is placed only when the roll is at most the level.
        /// </summary>
        int[] arrTrafficGenerationChance = new int[] { 20, 10, 8, 8};
        int[] arrMultipleTrafficGenerationChance = new int[] { 8, 4, 3, 5};
        /// <summary>
        /// Amount added to a car's yWorldPos on each Update call at that difficulty.
        /// </summary>
        float[] arrTrafficSpeed = new float[] { 1f, 2f, 4f, 4f};

        private Game1 theGame;
        private int renderWidth;
        private int renderHeight;
        Texture2D textureCarsOrange;
        Texture2D textureCarsRed;
        Texture2D textureCarsGreen;
        Texture2D textureCarsYellow;
        Texture2D textureCarsPurple;
        Texture2D textureCarsBlue;
        Texture2D textureCarsPink;
        Texture2D textureShadow;
        Texture2D textureCarsCrashOrange;
        Texture2D textureCarsCrashRed;
        Texture2D textureCarsCrashGreen;
        Texture2D textureCarsCrashYellow;
        Texture2D textureCarsCrashPurple;
        Texture2D textureCarsCrashBlue;
        Texture2D textureCarsCrashPink;

        static Texture2D textureSmiley;
        static Texture2D textureHeart;
        static Texture2D textureBanana;
        static Texture2D textureBurger;
        static Texture2D textureCarrot;
        static Texture2D textureCheese;
        static Texture2D textureDonut;
        static Texture2D texturePizza;
        static Texture2D textureApple;
        static Texture2D textureGoldbars;
        static Texture2D textureRubik;
        static Texture2D textureGemred;
        static Texture2D textureGemblue;
        static Texture2D textureStar;
        static Texture2D[] arrSpecialPickupTextures;
        static Texture2D[] arrBoostPickupTextures;
        static Texture2D[] arrScorePickupTextures;

        #region segment info
        int roadSegmentSize;
        int startSegment;
        int endSegment;
        #endregion

        #region Road info
        Road theRoad;
        #endregion

        int numCarTypes;

        /// <summary>
        /// In Update, an item whose segment changes is removed once its yWorldPos is no longer
        /// below this.
        /// </summary>
        float maxYWorldPos;

        /// <summary>
        /// Makes Easy and Normal alternate: after a three-car row, the next multi-car row has only
        /// two cars.
        /// </summary>
        bool lastTrafficWasThreeCars = false;
        /// <summary>
        /// Fills two static lookups indexed by special value (7 to 20): the score or boost type
        /// each special turns into, and its master type. For example, SPECIAL_PICKUP_BURGER (10)
        /// maps to BOOST_PICKUP_BURGER (29) and BOOST_PICKUP. Indices 0 to 6 and 21 to 34 keep the
        /// enum defaults, ORANGE_CAR and CAR.
        /// </summary>
        private void InitMapSpecialPickups()
        {
            arrayMapSpecialPickups[7] = eItemType.SCORE_PICKUP_HEART;
            arrayMapSpecialPickups[8] = eItemType.SCORE_PICKUP_SMILEY;
            arrayMapSpecialPickups[16] = eItemType.SCORE_PICKUP_GOLDBARS;
            arrayMapSpecialPickups[17] = eItemType.SCORE_PICKUP_RUBIK;
            arrayMapSpecialPickups[18] = eItemType.SCORE_PICKUP_GEMRED;
            arrayMapSpecialPickups[19] = eItemType.SCORE_PICKUP_GEMBLUE;
            arrayMapSpecialPickups[20] = eItemType.SCORE_PICKUP_STAR;

            arrayMapSpecialPickups[9] = eItemType.BOOST_PICKUP_BANANA;
            arrayMapSpecialPickups[10] = eItemType.BOOST_PICKUP_BURGER;
            arrayMapSpecialPickups[11] = eItemType.BOOST_PICKUP_CARROT;
            arrayMapSpecialPickups[12] = eItemType.BOOST_PICKUP_CHEESE;
            arrayMapSpecialPickups[13] = eItemType.BOOST_PICKUP_DONUT;
            arrayMapSpecialPickups[14] = eItemType.BOOST_PICKUP_PIZZA;
            arrayMapSpecialPickups[15] = eItemType.BOOST_PICKUP_APPLE;

            // score
            arrayMapSpecialPickupsToMaster[7] = eMasterType.SCORE_PICKUP;
            arrayMapSpecialPickupsToMaster[8] = eMasterType.SCORE_PICKUP;
            arrayMapSpecialPickupsToMaster[16] = eMasterType.SCORE_PICKUP;
            arrayMapSpecialPickupsToMaster[17] = eMasterType.SCORE_PICKUP;
            arrayMapSpecialPickupsToMaster[18] = eMasterType.SCORE_PICKUP;
            arrayMapSpecialPickupsToMaster[19] = eMasterType.SCORE_PICKUP;
            arrayMapSpecialPickupsToMaster[20] = eMasterType.SCORE_PICKUP;

            // boosts
            arrayMapSpecialPickupsToMaster[9] = eMasterType.BOOST_PICKUP;
            arrayMapSpecialPickupsToMaster[10] = eMasterType.BOOST_PICKUP;
            arrayMapSpecialPickupsToMaster[11] = eMasterType.BOOST_PICKUP;
            arrayMapSpecialPickupsToMaster[12] = eMasterType.BOOST_PICKUP;
            arrayMapSpecialPickupsToMaster[13] = eMasterType.BOOST_PICKUP;
            arrayMapSpecialPickupsToMaster[14] = eMasterType.BOOST_PICKUP;
            arrayMapSpecialPickupsToMaster[15] = eMasterType.BOOST_PICKUP;
        }
        /// <summary>
        /// CAR has the value 0, so it is the value of every unset entry of
        /// arrayMapSpecialPickupsToMaster.
        /// </summary>
        public enum eMasterType
        {
            CAR,
            SPECIAL_PICKUP,
            SCORE_PICKUP,
            BOOST_PICKUP
        }

        /// <summary>
        /// HandleNewLevel reads the game's level and difficulty, so GamePlayStateManager and
        /// Options must exist at construction. The slot table is not built here; Initialize must
        /// run before any item is added.
        /// </summary>
        public RoadItems(Game1 theGame, float maxYWorldPos, Road theRoad)
        {
            InitMapSpecialPickups();

            this.theGame = theGame;
            this.maxYWorldPos = maxYWorldPos;
            this.theRoad = theRoad;

            poolRoadItemInfo = new ResourcePool.Pool<RoadItemInfo>(null, PoolConstants.roadItemInfoCapacity, true);
            poolCrashSprites = new ResourcePool.Pool<AutomatedSprite>(null, PoolConstants.roadItemCrashSpriteCapacity, true);
            poolRoadItemSprites = new ResourcePool.Pool<AutomatedSprite>(null, PoolConstants.roadItemSpriteCapacity, true);

            numCarTypes = NUM_CAR_TYPES;

            HandleNewLevel();
        }

        /// <summary>
        /// Returns the live count for the wrapped slot, which can include items from a segment 2000
        /// apart that shares it.
        /// </summary>
        public int GetNumRoadItemsForSegment(int seg)
        {
            int mapSeg = seg % MAX_MAP_SIZE;

            return arrSegNumToRoadItems[mapSeg];
        }

        /// <summary>
        /// Turns a collected special pickup into a row of 80 score or boost pickups in the same
        /// lane, starting 1500 past it, then removes it. The master lookup expects a special value
        /// from 7 to 20. Any other value maps to CAR, so no row is generated, but the item is still
        /// removed. Always returns true.
        /// </summary>
        public bool HandleSpecialPickupCollision(GameTime gameTime, RoadItemInfo ti, int i)
        {
            theGame.SoundManager.PlaySpecialPickupSound();

            eMasterType masterType = arrayMapSpecialPickupsToMaster[(int)ti.itemType];

            switch (masterType)
            {
                case eMasterType.SCORE_PICKUP:
                    {
                        GenerateScorePickups(ti.yWorldPos, theGame.GamePlayStateManager.Level, ti.itemType, ti.lane);
                    }
                    break;

                case eMasterType.BOOST_PICKUP:
                    {
                        GenerateBoostPickups(ti.yWorldPos, theGame.GamePlayStateManager.Level, ti.itemType, ti.lane);
                    }
                    break;
            }

            RemoveRoadItem(ti, true );

            return true;
        }
        /// <summary>
        /// Starts a crash sprite at pos plus the crash offsets, using the crash image for the car's
        /// colour (red when carType is not a car). Update later shrinks and retires it.
        /// </summary>
        public void AddCrashSprite( Vector2 pos, eItemType carType)
        {
            AutomatedSprite s = poolCrashSprites.New("crashcar");



            // Determine direction at random
            int rnd = Game1.rnd.Next(100);
            Vector2 speed ;

            // A roll of 0 to 50 keeps carCrashSpeed (600, -100), and 51 to 99 mirrors X to -600.
            if ( rnd <= MAX_NUM_CARS_PER_SEGMENT)
            {
                // left
                speed = this.carCrashSpeed;
            }
            else
            {
                // right
                speed = new Vector2( -this.carCrashSpeed.X, this.carCrashSpeed.Y );
            }

            Texture2D texture = textureCarsCrashRed;
            switch (carType)
            {
                case eItemType.BLUE_CAR:
                    texture = textureCarsCrashBlue;
                    break;
                case eItemType.RED_CAR:
                    texture = textureCarsCrashRed;
                    break;
                case eItemType.GREEN_CAR:
                    texture = textureCarsCrashGreen;
                    break;
                case eItemType.ORANGE_CAR:
                    texture = textureCarsCrashOrange;
                    break;
                case eItemType.YELLOW_CAR:
                    texture = textureCarsCrashYellow;
                    break;
                case eItemType.PURPLE_CAR:
                    texture = textureCarsCrashPurple;
                    break;
                case eItemType.PINK_CAR:
                    texture = textureCarsCrashPink;
                    break;
            }

            s.Init(texture, new Vector2(pos.X + CAR_CRASH_OFFSET_X, pos.Y + CAR_CRASH_OFFSET_Y), new Microsoft.Xna.Framework.Point(300, 370), 0, new Point(0, 0), new Point(7, 4), speed,
                10, "", 0);

            s.Scale = originalCrashCarScale;

            listCurrentCrashSprites.Add(s);
        }
        /// <summary>
        /// Returns the sprite to the pool and drops it from the live list. Update calls this only
        /// after its walk over listCurrentCrashSprites has finished.
        /// </summary>
        public void RemoveCrashSprite(AutomatedSprite s)
        {
            poolCrashSprites.Return(s);
            listCurrentCrashSprites.Remove(s);
        }
        // we modulo the value for MAT_MAPSIZE as segments just get bigger and bigger as the game runs
        // and will exceed the index of the array otherwise!
        void AddRoadItemInfo( RoadItemInfo ri, bool isNewItem )
        {
            
            // Files ri by copying it into the first free slot of its wrapped segment; the count
            // rises before the search. Callers must keep each slot below 50 live records, because
            // riFound stays null when no slot is free.
            int modSegment = ri.segment % MAX_MAP_SIZE;
            arrSegNumToRoadItems[modSegment]++;
            RoadItemInfo[] arrRoadItemInfo = mapSegmentToRoadItemInfo[modSegment];

            RoadItemInfo riFound = null;

            foreach (RoadItemInfo ri1 in arrRoadItemInfo)
            {
                if (!ri1.inUse)
                {
                    riFound = ri1;
                    break;
                }
            }

            // Slot records never move. ri is then marked free, so when ri is an old slot being
            // moved (isNewItem false), its former slot becomes reusable.
            riFound.Clone(ri);
            riFound.inUse = true;

            ri.inUse = false;

            // Only pooled records go back to the pool. Reset first clears their sprite references,
            // which the slot now owns.
            if (isNewItem)
            {
                ri.Reset();
                poolRoadItemInfo.Return(ri); // return it to the pool - it will get recycled next time round
            }
        }

        /// <summary>
        /// Allocates 2000 × 50 = 100,000 records up front, so filing and moving items never
        /// allocates.
        /// </summary>
        private void InitialiseMap()
        {
            for (int i = 0; i < MAX_MAP_SIZE; i++)
            {
                RoadItemInfo[] arrRoadItemInfo = new RoadItemInfo[MAX_NUM_CARS_PER_SEGMENT];

                for (int x = 0; x < MAX_NUM_CARS_PER_SEGMENT; x++)
                {
                    RoadItemInfo ri = new RoadItemInfo();

                    arrRoadItemInfo[x] = ri;
                }

                mapSegmentToRoadItemInfo[i] = arrRoadItemInfo;
            }
        }

        /// <summary>
        /// Must run before any generation: it sets roadSegmentSize, the divisor in CalcSegmentNum,
        /// and builds the slot table.
        /// </summary>
        public virtual void Initialize(int renderWidth, int renderHeight, int roadSegmentSize)
        {
            this.renderWidth = renderWidth;
            this.renderHeight = renderHeight;
            this.roadSegmentSize = roadSegmentSize;

            InitialiseMap();
        }

        /// <summary>
        /// All seven car colours and the shadow load the same car_sheet image, told apart by the
        /// SpriteDimensions origins. Crash sprites get one image per colour, and all pickups use
        /// mixed_sheet1. The three arrays at the end must list textures in the order of the
        /// matching item-type tables, since they share indices.
        /// </summary>
        public virtual void LoadContent()
        {
            textureShadow = theGame.Content.Load<Texture2D>("images/car_sheet");
            textureCarsOrange = theGame.Content.Load<Texture2D>("images/car_sheet");
            textureCarsRed = theGame.Content.Load<Texture2D>("images/car_sheet");
            textureCarsBlue = theGame.Content.Load<Texture2D>("images/car_sheet");
            textureCarsGreen = theGame.Content.Load<Texture2D>("images/car_sheet");
            textureCarsYellow = theGame.Content.Load<Texture2D>("images/car_sheet");
            textureCarsPurple = theGame.Content.Load<Texture2D>("images/car_sheet");
            textureCarsPink = theGame.Content.Load<Texture2D>("images/car_sheet");

            textureCarsCrashOrange = theGame.Content.Load<Texture2D>("images/car_crash_orange");
            textureCarsCrashRed = theGame.Content.Load<Texture2D>("images/car_crash_red");
            textureCarsCrashBlue = theGame.Content.Load<Texture2D>("images/car_crash_blue");
            textureCarsCrashGreen = theGame.Content.Load<Texture2D>("images/car_crash_green");
            textureCarsCrashYellow = theGame.Content.Load<Texture2D>("images/car_crash_yellow");
            textureCarsCrashPurple = theGame.Content.Load<Texture2D>("images/car_crash_purple");
            textureCarsCrashPink = theGame.Content.Load<Texture2D>("images/car_crash_pink");

            textureSmiley = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureHeart = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureGoldbars = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureRubik = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureGemred = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureGemblue = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureStar = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureBanana = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureBurger = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureCarrot = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureCheese = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureDonut = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            texturePizza = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureApple = theGame.Content.Load<Texture2D>("images/mixed_sheet1");

            arrSpecialPickupTextures = new Texture2D[] { textureHeart, textureSmiley, textureBanana, textureBurger, textureCarrot, textureCheese, textureDonut, texturePizza, textureApple, textureGoldbars, textureRubik, textureGemred, textureGemblue, textureStar };
            arrBoostPickupTextures = new Texture2D[] { textureBanana, textureBurger, textureCarrot, textureCheese, textureDonut, texturePizza, textureApple };
            arrScorePickupTextures = new Texture2D[] { textureHeart, textureSmiley, textureGoldbars, textureRubik, textureGemred, textureGemblue, textureStar };
        }

        /// <summary>
        /// Floors world Y divided by segment size. With a size of 300, y 1500 and y 1799 both give
        /// segment 5, while y -1 gives -1.
        /// </summary>
        private int CalcSegmentNum(float worldYpos)
        {
            return (int)Math.Floor( worldYpos / roadSegmentSize );
        }

        /// <summary>
        /// Builds a single-frame car sprite from the pool at scale 0.44, choosing texture and
        /// origin by colour. An item type outside the seven cars keeps textureCarsOrange with
        /// origin 0, 0.
        /// </summary>
        private Sprite GetCarSprite(eItemType itemType, int x, int y, float originalScale)
        {
            Texture2D texture = textureCarsOrange;
            int originX = 0;
            int originY = 0;

            switch (itemType)
            {
                case eItemType.BLUE_CAR:
                    texture = textureCarsBlue;
                    originX = SpriteDimensions.ox_car_blue;
                    originY = SpriteDimensions.oy_car_blue;
                    break;
                case eItemType.RED_CAR:
                    texture = textureCarsRed;
                    originX = SpriteDimensions.ox_car_red;
                    originY = SpriteDimensions.oy_car_red;
                    break;
                case eItemType.GREEN_CAR:
                    texture = textureCarsGreen;
                    originX = SpriteDimensions.ox_car_green;
                    originY = SpriteDimensions.oy_car_green;
                    break;
                case eItemType.ORANGE_CAR:
                    texture = textureCarsOrange;
                    originX = SpriteDimensions.ox_car_orange;
                    originY = SpriteDimensions.oy_car_orange;
                    break;
                case eItemType.YELLOW_CAR:
                    texture = textureCarsYellow;
                    originX = SpriteDimensions.ox_car_yellow;
                    originY = SpriteDimensions.oy_car_yellow;
                    break;
                case eItemType.PURPLE_CAR:
                    texture = textureCarsPurple;
                    originX = SpriteDimensions.ox_car_purple;
                    originY = SpriteDimensions.oy_car_purple;
                    break;
                case eItemType.PINK_CAR:
                    texture = textureCarsPink;
                    originX = SpriteDimensions.ox_car_pink;
                    originY = SpriteDimensions.oy_car_pink;
                    break;
            }

            Sprite s = poolRoadItemSprites.New("cs");
            s.Init(texture, new Vector2(x, y), new Point(SpriteDimensions.fw_car, SpriteDimensions.fh_car), 0, new Point(0, 0), new Point(1, 1), Vector2.Zero, 0, "", 0);
            s.Scale = originalCarScale;
            s.origin.X = originX;
            s.origin.Y = originY;

            return s;
        }

        /// <summary>
        /// The index is the item value minus 7, so only SPECIAL_PICKUP_* values fall inside the
        /// 14-entry tables. For example, SPECIAL_PICKUP_PIZZA (14) gives index 7 and scale 3.
        /// </summary>
        private Sprite GetSpecialPickupSprite(eItemType itemType, int x, int y, float originalScale)
        {
            Sprite s = poolRoadItemSprites.New("pus");
            int index = (int)itemType - offsetSpecialPickupItemTypes;

            s.Init(arrSpecialPickupTextures[index], new Vector2(x, y), arrSpecialPickupFwh[index], 0, new Point(0, 0), arrSpecialPickupNFwh[index], Vector2.Zero, 0, "", 0);
            s.Scale = arrSpecialPickupScales[index];
            s.origin.X = arrSpecialPickupOxy[index].X;
            s.origin.Y = arrSpecialPickupOxy[index].Y;

            return s;
        }

        /// <summary>
        /// The index is the item value minus 28. For example, BOOST_PICKUP_CARROT (30) gives index
        /// 2, scale 0.6 and origin (960, 312).
        /// </summary>
        private Sprite GetBoostPickupSprite(eItemType itemType, int x, int y, float originalScale)
        {
            Sprite s = poolRoadItemSprites.New("pub");
            int index = (int)itemType - offsetBoostPickupItemTypes;

            s.Init(arrBoostPickupTextures[index], new Vector2(x, y), arrBoostPickupFwh[index], 0, new Point(0, 0), arrBoostPickupNFwh[index], Vector2.Zero, 0, "", 0);
            s.Scale = arrBoostPickupScales[index];
            s.origin.X = arrBoostPickupOxy[index].X;
            s.origin.Y = arrBoostPickupOxy[index].Y;

            return s;
        }

        /// <summary>
        /// The index is the item value minus 21. For example, SCORE_PICKUP_STAR (27) gives index 6
        /// and origin (1920, 312).
        /// </summary>
        private Sprite GetScorePickupSprite(eItemType itemType, int x, int y, float originalScale)
        {
            Sprite s = poolRoadItemSprites.New("pus");
            int index = (int)itemType - offsetScorePickupItemTypes;

            s.Init(arrScorePickupTextures[index], new Vector2(x, y), arrScorePickupFwh[index], 0, new Point(0, 0), arrScorePickupNFwh[index], Vector2.Zero, 0, "", 0);
            s.Scale = arrScorePickupScales[index];
            s.origin.X = arrScorePickupOxy[index].X;
            s.origin.Y = arrScorePickupOxy[index].Y;

            return s;
        }

        /// <summary>
        /// Each branch takes a fresh sprite from poolRoadItemSprites, which RemoveRoadItem or
        /// UpdateRemovalSprites later returns. Any other master type yields null.
        /// </summary>
        private Sprite GetSpriteForItemType(eMasterType masterType, eItemType itemType, int x, int y, float originalScale)
        {
            switch (masterType)
            {
                case eMasterType.CAR:
                    return GetCarSprite(itemType, x, y, originalScale);
                case eMasterType.SPECIAL_PICKUP:
                    return GetSpecialPickupSprite(itemType, x, y, originalScale);
                case eMasterType.BOOST_PICKUP:
                    return GetBoostPickupSprite(itemType, x, y, originalScale);
                case eMasterType.SCORE_PICKUP:
                    return GetScorePickupSprite(itemType, x, y, originalScale);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Takes the shadow from car_sheet with a 547 × 84 frame and origin (0, 1688), placed
        /// SHADOW_Y_OFFSET × scale below y; at scale 0.44 that is 0.88 units.
        /// </summary>
        private Sprite GetShadowForCarType(eItemType carType, int x, int y, float scale)
        {
            Vector2 pos = new Vector2(x, y + SHADOW_Y_OFFSET * scale);

            Sprite s = poolRoadItemSprites.New("css");
            s.Init(textureShadow, pos, new Point(547, 84), 0, new Point(0, 0), new Point(1, 1), Vector2.Zero, 0, "", 0);
            s.origin.X = 0;
            s.origin.Y = 1688;
            s.Scale = scale;

            return s;
        }

        /// <summary>
        /// Removes every live item, pooling its sprites and lowering the counts, then places a
        /// random score or boost row in each of the three lanes, 240 items in all.
        /// </summary>
        public void AddCleanPassBonusPickups(float yWorldPos)
        {


            RemoveAllRoadItems();

            // eLane.RIGHT + 1 is 3, so the loop covers LEFT, MID and RIGHT.
            for (eLane i = eLane.LEFT; i < eLane.RIGHT+1; i++)
            {
                GenerateRandomPickups(yWorldPos, i);
            }
        }
        /// <summary>
        /// The roll covers all 14 special values from 7 to 20, and each maps to a score or boost
        /// type, so one branch always runs. For example, a roll of 3 gives 10, a burger boost row.
        /// </summary>
        private void GenerateRandomPickups(float yWorldPos, eLane lane)
        {
            int index = Game1.rnd.Next(arrSpecialPickupItemTypes.Length);
            index += 7; // special pickup types start at 7 in eItemType

            eMasterType mt = arrayMapSpecialPickupsToMaster[index];
            switch (mt)
            {
                case eMasterType.SCORE_PICKUP:
                    GenerateScorePickups(yWorldPos, theGame.GamePlayStateManager.Level, (RoadItems.eItemType)index, lane);
                    break;
                case eMasterType.BOOST_PICKUP:
                    GenerateBoostPickups(yWorldPos, theGame.GamePlayStateManager.Level, (RoadItems.eItemType)index, lane);
                    break;
            }
        }

        /// <summary>
        /// itemtype must be a special value whose mapping is a boost type, because
        /// CreateBoostPickupInfo looks it up in arrayMapSpecialPickups before subtracting 28. Each
        /// of the 80 items gets its own segment from its Y, so a row spreads across many slots.
        /// </summary>
        public void GenerateBoostPickups(float yWorldPos, int level, eItemType itemtype, eLane lane)
        {
            float xPosDelta = 0f;

            switch (lane)
            {
                case eLane.LEFT:
                    xPosDelta = LEFT_LANE;
                    break;
                case eLane.MID:
                    xPosDelta = MID_LANE;
                    break;
                case eLane.RIGHT:
                    xPosDelta = RIGHT_LANE;
                    break;
            }

            // we want to followa road for a specific number of units and seed a number of segments with these burger pickups
            float end = yWorldPos + BOOST_PICKUPS_OFFSET_START;

            for (int i = 0; i < BOOST_PICKUPS_NUM; i++)
            {
                // The segment is recomputed for every item, because the row crosses segment
                // boundaries as end grows by 200 each step.
                int segment = CalcSegmentNum(end);
                RoadItemInfo ti = CreateBoostPickupInfo(itemtype);

                ti.lane = lane;
                ti.xPosDelta = xPosDelta;
                ti.yWorldPos = end;
                ti.segment = segment;
                ti.speed=0;
                ti.roAnimator = roAnimatorBoostAndScorePickups; // might as well just hang on to them all!
                ti.shadowOffsetY = -ti.yOffset; // move it by the same amount as the sprite 

                // Passing true copies the pooled record into a slot and then returns it to the
                // pool.
                AddRoadItemInfo(ti, true);

                end += BOOST_PICKUPS_GAP;
            }
        }

        /// <summary>
        /// Same layout as GenerateBoostPickups. itemtype must be a special value whose mapping is a
        /// score type; for example, SPECIAL_PICKUP_GEMBLUE (19) maps to SCORE_PICKUP_GEMBLUE (26),
        /// index 5.
        /// </summary>
        public void GenerateScorePickups(float yWorldPos, int level, eItemType itemtype, eLane lane)
        {
            float xPosDelta = 0f;

            switch (lane)
            {
                case eLane.LEFT:
                    xPosDelta = LEFT_LANE;
                    break;
                case eLane.MID:
                    xPosDelta = MID_LANE;
                    break;
                case eLane.RIGHT:
                    xPosDelta = RIGHT_LANE;
                    break;
            }

            // we want to followa road for a specific number of units and seed a number of segments with these burger pickups
            float end = yWorldPos + SCORE_PICKUPS_OFFSET_START;

            for (int i = 0; i < BOOST_PICKUPS_NUM; i++)
            {
                int segment = CalcSegmentNum(end);
                RoadItemInfo ti = CreateScorePickupInfo(itemtype);

                ti.lane = lane;
                ti.xPosDelta = xPosDelta;
                ti.yWorldPos = end;
                ti.segment = segment;
                ti.speed = 0;
                ti.roAnimator = roAnimatorBoostAndScorePickups; // might as well just hang on to them all!
                ti.shadowOffsetY = -ti.yOffset; // move it by the same amount as the sprite 

                AddRoadItemInfo(ti, true);

                end += SCORE_PICKUPS_GAP;
            }
        }

        /// <summary>
        /// Places at most one special pickup per call, behind two gates. Trace: at y 15000 the
        /// delay is 0, so a roll of 1 sets it to 15000 + 7500 = 22500 and returns. The first call
        /// at y 22500 or more clears the delay, places the pickup and moves the gate to y + 15000,
        /// where a new delay is rolled.
        /// </summary>
        public void GenerateSpecialPickup(float yWorldPos, int level)
        {
            float worldYPos = yWorldPos;

            // this prevents special pickups getting slammed together!
            if ( this.nextSpecialPickupWorldPos > worldYPos )
            {
                return;
            }

            if (this.nextSpecialPickupRandomDelayDistance <= 0 )
            {
                // we have reached the upper limit for the code delay, select the next random delay so this section of road will be free
                // of delays
                int delayFactor =  Game1.rnd.Next(3);
                // Delay factors 0, 1 and 2 give 3750, 7500 and 11250 units beyond the current
                // position.
                this.nextSpecialPickupRandomDelayDistance = ( ( delayFactor+1 ) * 2.5f ) * ( SPECIAL_PICKUP_DELAY_UNITS / 2 );
                this.nextSpecialPickupRandomDelayDistance += worldYPos;
                return;
            }

            if ( this.nextSpecialPickupRandomDelayDistance > worldYPos )
            {
                // do nothing as road has not yet reached the distance at which we will allow a special pickup
                // to be generated
                return;
            }
            else
            {
                this.nextSpecialPickupRandomDelayDistance = 0;// it has reached the required distance, go ahead and create picup, but we need to calcualte the next random distance NOW
            }

            this.nextSpecialPickupWorldPos = worldYPos + SPECIAL_PICKUP_MIN_DISTANCE;

            int segment = CalcSegmentNum(yWorldPos);

            // This roll picks the lane: 0 left, 1 middle, 2 right.
            int speed = Game1.rnd.Next(3);

            RoadItemInfo ti = CreateSpecialPickupInfo();
            switch (speed)
            {
                case 0:

                    ti.xPosDelta = LEFT_LANE;
                    ti.lane = eLane.LEFT;
                    break;

                case 1:

                    ti.xPosDelta = MID_LANE;
                    ti.lane = eLane.MID;
                    break;

                case 2:

                    ti.xPosDelta = RIGHT_LANE;
                    ti.lane = eLane.RIGHT;
                    break;
            }

            ti.yWorldPos = yWorldPos;
            ti.segment = segment;
            ti.speed = 0;
            ti.roAnimator = this.roAnimatorSpecialPickups; // might as well just hang on to them all!
            // For example, a heart's yOffset of -100 gives a shadowOffsetY of 100.
            ti.shadowOffsetY = -ti.yOffset; // move it by the same amount as the sprite 
            AddRoadItemInfo(ti, true);
        }
        /// <summary>
        /// Sets the spacing GenerateTrafficDynamic requires between rows from the current level.
        /// Util.ScaleToRange receives the bounds 1 and 10 and the difficulty's max and min
        /// distances in that order; for difficulty index 1 both are 800.
        /// </summary>
        public void HandleNewLevel()
        {
            this.currentMinTrafficDistance = (int)Util.ScaleToRange(theGame.GamePlayStateManager.Level, 1f, 10f, arrTrafficMaxDistance[ (int)theGame.Options.Difficulty ], arrTrafficMinDistance[ (int)theGame.Options.Difficulty ] );
        }

        /// <summary>
        /// Decides whether to place a traffic row at yWorldPos. It first waits for
        /// currentMinTrafficDistance since the last row; then a level-weighted roll decides whether
        /// anything is placed, and a second roll picks three, two or one cars. Every car in a row
        /// shares yWorldPos and segment, gets the difficulty's speed, and is filed through
        /// AddRoadItemInfo.
        /// </summary>
        public void GenerateTrafficDynamic(int yWorldPos, int level)
        {
            // we can infinitely generate since we recycle them at the far end of the road end start of the road :D

            if (lastYposTrafficAllocated >= 0)
            {
                // we need to do some maths in here to deal with the segments not matching car sizes :)

                if (yWorldPos - lastYposTrafficAllocated < currentMinTrafficDistance)
                {
                    return;
                }

            }

            int segment = CalcSegmentNum(yWorldPos);

            // With difficulty index 0 the roll is Next(200), giving 0 to 199. At level 5 only
            // rolls 0 to 5, 6 of the 200, go on to place traffic.
            int rnd;

            // rate at which we generate cars is determined as a fequency of the level, a.k.a, the player speed
            rnd = Game1.rnd.Next(10 * arrTrafficGenerationChance[(int)theGame.Options.Difficulty]);

            // this should make cars generate
            if (rnd > level)
            {
                return;
            }

            // Recorded only once a row will be placed, so a failed roll leaves the spacing gate
            // open and the next call rolls again.
            lastYposTrafficAllocated = yWorldPos;
            // For the second roll, a value below the level gives a multi-car row. Values from the
            // level up to level + level/2 give two cars, and anything higher gives one. At level 5
            // that means 0 to 4, 5 to 6, and 7 upward.
            rnd = Game1.rnd.Next(10 * arrMultipleTrafficGenerationChance[(int)theGame.Options.Difficulty]);

            // multiple cars
            if (rnd < level)
            {
                // 50/50 chance and we only generate a second car per segment if room

                switch (theGame.Options.Difficulty)
                {
                    case GamePlayStateManager.EnumDifficulty.Easy:
                    case GamePlayStateManager.EnumDifficulty.Normal:

                        // After a three-car row, Easy and Normal place only two cars, so one lane
                        // stays open.
                        if (lastTrafficWasThreeCars)
                        {
                            // 50/50 chance, then take it from there :)
                            rnd = Game1.rnd.Next(3);

                            RoadItemInfo ti = CreateTrafficInfo();
                            ti.speed = arrTrafficSpeed[ (int)theGame.Options.Difficulty ];

                            ti.yWorldPos = yWorldPos;
                            ti.xPosDelta = 0;
                            ti.segment = segment;

                            switch (rnd)
                            {
                                case 0:

                                    ti.xPosDelta = LEFT_LANE;
                                    ti.lane = eLane.LEFT;
                                    break;

                                case 1:

                                    ti.xPosDelta = MID_LANE;
                                    ti.lane = eLane.MID;
                                    break;

                                case 2:

                                    ti.xPosDelta = RIGHT_LANE;
                                    ti.lane = eLane.RIGHT;
                                    break;
                            }

                            AddRoadItemInfo(ti, true);

                            ti = CreateTrafficInfo();
                            ti.speed = arrTrafficSpeed[ (int)theGame.Options.Difficulty ];

                            ti.yWorldPos = yWorldPos;
                            ti.xPosDelta = MID_LANE;
                            ti.segment = segment;

                            // The second car takes the lane after the first, wrapping around.
                            // Rolls 0, 1 and 2 give LEFT+MID, MID+RIGHT and RIGHT+LEFT, so the two
                            // cars never share a lane.
                            switch (rnd)
                            {
                                case 0:

                                    ti.xPosDelta = MID_LANE;
                                    ti.lane = eLane.MID;
                                    break;

                                case 1:

                                    ti.xPosDelta = RIGHT_LANE;
                                    ti.lane = eLane.RIGHT;
                                    break;

                                case 2:

                                    ti.xPosDelta = LEFT_LANE;
                                    ti.lane = eLane.LEFT;
                                    break;
                            }

                            AddRoadItemInfo(ti, true);
                            this.lastTrafficWasThreeCars = false;
                        }
                        else
                        {

                            // Three cars, one per lane, fill the whole road. The flag makes the
                            // next multi-car row on Easy or Normal a two-car one.
                            RoadItemInfo ti = CreateTrafficInfo();
                            ti.speed = arrTrafficSpeed[ (int)theGame.Options.Difficulty ];

                            ti.yWorldPos = yWorldPos;
                            ti.xPosDelta = LEFT_LANE;
                            ti.lane = eLane.LEFT;
                            ti.segment = segment;

                            AddRoadItemInfo(ti, true);



                            ti = CreateTrafficInfo();
                            ti.speed = arrTrafficSpeed[ (int)theGame.Options.Difficulty ];

                            ti.yWorldPos = yWorldPos;
                            ti.xPosDelta = MID_LANE;
                            ti.lane = eLane.MID;
                            ti.segment = segment;

                            AddRoadItemInfo(ti, true);



                            ti = CreateTrafficInfo();
                            ti.speed = arrTrafficSpeed[ (int)theGame.Options.Difficulty ];

                            ti.yWorldPos = yWorldPos;
                            ti.xPosDelta = RIGHT_LANE;
                            ti.lane = eLane.RIGHT;
                            ti.segment = segment;

                            AddRoadItemInfo(ti, true);
                            this.lastTrafficWasThreeCars = true;
                        }

                        break;

                    // Other difficulties always place a full three-lane row when the multi-car
                    // roll succeeds.
                    default:
                        {
                        RoadItemInfo ti = CreateTrafficInfo();
                        ti.speed = arrTrafficSpeed[ (int)theGame.Options.Difficulty ];

                        ti.yWorldPos = yWorldPos;
                        ti.xPosDelta = LEFT_LANE;
                        ti.lane = eLane.LEFT;
                        ti.segment = segment;

                        AddRoadItemInfo(ti, true);


                        ti = CreateTrafficInfo();
                        ti.speed = arrTrafficSpeed[ (int)theGame.Options.Difficulty ];

                        ti.yWorldPos = yWorldPos;
                        ti.xPosDelta = MID_LANE;
                        ti.lane = eLane.MID;
                        ti.segment = segment;

                        AddRoadItemInfo(ti, true);


                        ti = CreateTrafficInfo();
                        ti.speed = arrTrafficSpeed[ (int)theGame.Options.Difficulty ];

                        ti.yWorldPos = yWorldPos;
                        ti.xPosDelta = RIGHT_LANE;
                        ti.lane = eLane.RIGHT;
                        ti.segment = segment;

                        AddRoadItemInfo(ti, true);
                        this.lastTrafficWasThreeCars = true;
                        }
                        break;
                }
            }
            else 
            { 
               // Two-car row using the same wrapped lane pairing as the Easy and Normal case; it
               // clears the three-car flag.
               if (rnd < level + ( level / 2 ))
               {
                   rnd = Game1.rnd.Next(3);

                   RoadItemInfo ti = CreateTrafficInfo();

                   ti.speed = arrTrafficSpeed[ (int)theGame.Options.Difficulty ];
                   ti.yWorldPos = yWorldPos;
                   ti.xPosDelta = LEFT_LANE;
                   ti.segment = segment;

                   switch (rnd)
                   {
                       case 0:

                           ti.xPosDelta = LEFT_LANE;
                           ti.lane = eLane.LEFT;
                           break;

                       case 1:

                           ti.xPosDelta = MID_LANE;
                           ti.lane = eLane.MID;
                           break;

                       case 2:

                           ti.xPosDelta = RIGHT_LANE;
                           ti.lane = eLane.RIGHT;
                           break;
                   }

                   AddRoadItemInfo(ti, true);

                   ti = CreateTrafficInfo();
                   ti.speed = arrTrafficSpeed[ (int)theGame.Options.Difficulty ];

                   ti.yWorldPos = yWorldPos;
                   ti.xPosDelta = MID_LANE;
                   ti.segment = segment;

                   switch (rnd)
                   {
                       case 0:

                           ti.xPosDelta = MID_LANE;
                           ti.lane = eLane.MID;
                           break;

                       case 1:

                           ti.xPosDelta = RIGHT_LANE;
                           ti.lane = eLane.RIGHT;
                           break;

                       case 2:

                           ti.xPosDelta = LEFT_LANE;
                           ti.lane = eLane.LEFT;
                           break;
                   }

                   AddRoadItemInfo(ti, true);

                   this.lastTrafficWasThreeCars = false;
               }
               else
               {
                   // Single car in a random lane; it also clears the three-car flag.
                   rnd = Game1.rnd.Next(3);

                   RoadItemInfo ti = CreateTrafficInfo();
                   ti.speed = arrTrafficSpeed[ (int)theGame.Options.Difficulty ];

                   ti.yWorldPos = yWorldPos;
                   ti.xPosDelta = 0;
                   ti.segment = segment;

                   switch (rnd)
                   {
                       case 0:

                           ti.xPosDelta = LEFT_LANE;
                           ti.lane = eLane.LEFT;
                           break;

                       case 1:

                           ti.xPosDelta = MID_LANE;
                           ti.lane = eLane.MID;
                           break;

                       case 2:

                           ti.xPosDelta = RIGHT_LANE;
                           ti.lane = eLane.RIGHT;
                           break;
                   }

                   AddRoadItemInfo(ti, true);

                   this.lastTrafficWasThreeCars = false;

               }
            }
        }

        // note we always generate the same positive number here so we can later test against it!
        private int GetNextRoadItemInfoId()
        {
            // Wraps at 500, so ids run 0 to 499 and then repeat.
            if ( nextRoadItemInfoId >= MAX_ROAD_ITEM_ID  )
            {
                nextRoadItemInfoId = 0;
            }

            int ret = nextRoadItemInfoId;
            nextRoadItemInfoId++;

            return ret;
        }
        /// <summary>
        /// Fills a pooled record as a random car. One roll from 0 to 6 picks both type and colour;
        /// for example, 3 gives BLUE_CAR and colour (0, 48, 242). Car and shadow sprites come from
        /// poolRoadItemSprites at scale 0.44. Position, lane and speed are left for the caller to
        /// set.
        /// </summary>
        private RoadItemInfo CreateTrafficInfo()
        {
            RoadItemInfo ti = poolRoadItemInfo.New("ti");

            ti.masterType = eMasterType.CAR;
            ti.itemType = eItemType.ORANGE_CAR;
            ti.id = GetNextRoadItemInfoId();

            int rnd = Game1.rnd.Next(this.numCarTypes);
            ti.itemType = (eItemType)rnd;
            ti.colour = arrTrafficColours[ rnd ];
            ti.originalScale = originalCarScale;

            ti.sprite = this.GetSpriteForItemType( ti.masterType, ti.itemType, 0, 0, ti.originalScale );
            ti.shadowSprite = this.GetShadowForCarType(ti.itemType, 0, 0, ti.originalScale);

            return ti;
        }

        /// <summary>
        /// Create but also do all the pre calcs needed for the pickup - which ones etc
        /// </summary>
        /// <returns></returns>
        private RoadItemInfo CreateSpecialPickupInfo()
        {
            // One roll indexes the type, scale and y-offset tables together, keeping them
            // consistent. No shadow sprite is assigned here.
            int rnd = Game1.rnd.Next(arrSpecialPickupItemTypes.Length);

            RoadItemInfo ti = poolRoadItemInfo.New("spi");
            ti.masterType = eMasterType.SPECIAL_PICKUP;
            ti.itemType = arrSpecialPickupItemTypes[ rnd ];
            ti.speed = 0;
            ti.id = GetNextRoadItemInfoId();

            ti.originalScale = arrSpecialPickupScales[ rnd ];
            ti.yOffset = arrSpecialPickupYOffsets[ rnd ];

            ti.sprite = this.GetSpriteForItemType( ti.masterType, ti.itemType, 0, 0, ti.originalScale );

            

            return ti;
        }

        private RoadItemInfo CreateBoostPickupInfo(eItemType itemtype)
        {
            RoadItemInfo ti = poolRoadItemInfo.New("bpi");
            // itemtype is a special value. The lookup turns, for example, SPECIAL_PICKUP_DONUT
            // (13) into BOOST_PICKUP_DONUT (32), and 32 minus 28 gives index 4 and scale 0.5.
            eItemType it = arrayMapSpecialPickups[ (int)itemtype ]; // extra double qualification check
            int rnd = (int)it - offsetBoostPickupItemTypes;
            ti.itemType = arrBoostPickupItemTypes[ rnd ];
            ti.masterType = eMasterType.BOOST_PICKUP;
            ti.speed = 0;
            ti.id = GetNextRoadItemInfoId();

            ti.originalScale = arrBoostPickupScales[ rnd ];
            ti.yOffset = arrBoostPickupYOffsets[ rnd ];
            ti.sprite = this.GetSpriteForItemType(ti.masterType, ti.itemType, 0, 0, ti.originalScale);

            return ti;
        }

        private RoadItemInfo CreateScorePickupInfo(eItemType itemtype)
        {
            RoadItemInfo ti = poolRoadItemInfo.New("bpi");
            // Same two-step lookup for score types: SPECIAL_PICKUP_SMILEY (8) becomes
            // SCORE_PICKUP_SMILEY (22), index 1, scale 0.4.
            eItemType it = arrayMapSpecialPickups[(int)itemtype]; // extra double qualification check
            int rnd = (int)it - offsetScorePickupItemTypes;
            ti.itemType = arrScorePickupItemTypes[rnd];
            ti.masterType = eMasterType.SCORE_PICKUP;
            ti.speed = 0;
            ti.id = GetNextRoadItemInfoId();

            ti.originalScale = arrScorePickupScales[rnd];
            ti.yOffset = arrScorePickupYOffsets[rnd];
            ti.sprite = this.GetSpriteForItemType(ti.masterType, ti.itemType, 0, 0, ti.originalScale);

            return ti;
        }
        /// <summary>
        /// Places 50 cars at world Y 1500, 3000 and so on up to 75000, choosing only xPosDelta from
        /// the three lane fractions.
        /// </summary>
        private void GenerateTraffic()
        {
            for (int i = 0; i < MAX_NUM_CARS_PER_SEGMENT; i++)
            {
                RoadItemInfo ti = CreateTrafficInfo();

                ti.yWorldPos = (i + 1) * 300 * 5;
                int segment = CalcSegmentNum(ti.yWorldPos);

                ti.segment = segment;

                switch ( Game1.rnd.Next(3) )
                {
                    case 0:

                        ti.xPosDelta = 0;
                        break;

                    case 1:

                        ti.xPosDelta = MID_LANE;
                        break;
                    case 2:

                        ti.xPosDelta = RIGHT_LANE;
                        break;
                }


                AddRoadItemInfo(ti, true);
            }
        }

        /// <summary>
        /// Returns null when the wrapped slot has no live items. Otherwise it returns the shared
        /// listRoadItemInfo holding the live records whose full segment matches. The list is
        /// cleared on the next call, so callers must use it first. It can come back empty when the
        /// live items belong to a segment 2000 apart.
        /// </summary>
        public List<RoadItemInfo> GetRoadItemInfo(int segment)
        {
            int modSeg = segment % MAX_MAP_SIZE;
            int numItems = arrSegNumToRoadItems[modSeg];

            if (numItems == 0) return null;

            int numFound = 0;

            listRoadItemInfo.Clear();
            
            foreach (RoadItemInfo ri in this.mapSegmentToRoadItemInfo[modSeg])
            {
                if (ri.inUse)
                {
                    numFound++;
                    // numFound counts every live record, matching or not, so the scan stops at the
                    // first live record beyond the slot's count.
                    if (numFound > numItems)
                    {
                        break;
                    }

                    if ( ri.segment == segment )
                    {
                        listRoadItemInfo.Add(ri);
                    }
                }
            }

            return listRoadItemInfo;
        }

        /// <summary>
        /// Walks all 100,000 slots and removes each live record with its count lowered, returning
        /// its sprites to the pool.
        /// </summary>
        private void RemoveAllRoadItems()
        {
            for (int i = 0; i < MAX_MAP_SIZE; i++)
            {

                foreach (RoadItemInfo ri in this.mapSegmentToRoadItemInfo[i])
                {
                    if (ri.inUse)
                    {
                        RemoveRoadItem(ri, true);
                    }
                }
            }
        }

        /// <summary>
        /// Getr ALL the road items for a given number of segments from tthe specified segment
        /// NOTE - these might not be visible - It is up to the caller to decide if the grou p of objects is visible or not
        /// </summary>
        /// <param name="segment"></param>
        /// <param name="numSegments"></param>
        /// <returns></returns>
        public void GetRoadItemInfoForSegments(int segment, int numSegments, List<RoadItemInfo> list)
        {
            // Appends to the caller's list without clearing it. Here numFound counts only records
            // of the exact segment, so the break fires once as many matches as the slot count have
            // been added.
            for (int i = 0; i < numSegments; i++)
            {
                int modSeg = ( segment + i ) % MAX_MAP_SIZE;

                if ( mapSegmentToRoadItemInfo [ modSeg ] == null )
                {
                    continue;
                }


                int numItems = arrSegNumToRoadItems[ modSeg ];

                if (numItems > 0 )
                {
                    int numFound = 0;

                    foreach (RoadItemInfo ri in this.mapSegmentToRoadItemInfo[modSeg])
                    {
                        if (ri.inUse && ri.segment == ( segment + i ))
                        {
                            list.Add(ri);

                            numFound++;

                            if (numFound == numItems)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Counts cars with yWorldPos in [start, end], inclusive, that were not counted before, and
        /// marks each so later calls skip it. Segment bounds come from the Road, not
        /// CalcSegmentNum. id ends as the last match's id, or -1 if none; numCarsPassed is the
        /// count. Pickups are skipped but still count toward the slot's early break.
        /// </summary>
        public bool IsCleanPass( float startWorldYPos, float endWorldYPos, out int id, out int numCarsPassed, List<RoadItemInfo> listCarsPassed )
        {
            bool success = false;

            numCarsPassed = 0;
            id = -1;

            int startsSegNum = this.theRoad.GetSegmentNumberForWorldPosition( (int)startWorldYPos );
            int endSegNum = this.theRoad.GetSegmentNumberForWorldPosition( (int)endWorldYPos );

            for ( int seg = startsSegNum; seg <= endSegNum; seg++ )
            {
                int mapSeg = seg % MAX_MAP_SIZE;
                int numItems = arrSegNumToRoadItems[ mapSeg ];

                if ( numItems == 0 )
                {
                    continue;
                }

                int numFound=0;
                
                foreach (RoadItemInfo ri in this.mapSegmentToRoadItemInfo[mapSeg])
                {
                    if ( !ri.inUse )
                    {
                        continue;
                    }



                    numFound++;
                    if (numFound > numItems)
                    {
                        break;
                    }

                    if ( ri.masterType != eMasterType.CAR)
                    {
                        continue;
                    }

                    if ( ri.isCleanPass )
                    {
                        continue;
                    }

                    if ( ri.yWorldPos >= startWorldYPos && ri.yWorldPos <= endWorldYPos )
                    {
                        id = ri.id;
                        numCarsPassed++;
                        ri.isCleanPass = true;
                        success = true; // we at least got one!
                        listCarsPassed.Add( ri );

                    }
                }
            }

            return success;
        }

        #region Rendering
        private void DrawRemovalSprites( GameTime gameTime, SpriteBatch spriteBatch )
        {
            foreach( Sprite s in this.listRemovalSprites )
            {
                s.Draw( gameTime, spriteBatch );
            }
        }
        
        /// <summary>
        /// Draws only the crash sprites and then the removal sprites. Items in the slot table are
        /// exposed through the GetRoadItemInfo methods instead.
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {

            foreach( Sprite s in this.listCurrentCrashSprites )
            {
                s.Draw( gameTime, spriteBatch );
            }

            DrawRemovalSprites( gameTime, spriteBatch );
        }
        #endregion

        /// <summary>
        /// Should be called to remove traffic, with a sprite sent to the game layer occuring
        /// </summary>
        /// <param name="ti"></param>
        public void RemoveRoadItemWithSprite( RoadItemInfo ti )
        {
            // A fresh sprite is built for the flying copy, 100 above the last draw position,
            // because RemoveRoadItem returns the item's own sprite to the pool.
            Sprite s = this.GetSpriteForItemType( ti.masterType, ti.itemType, (int)ti.xDrawPos, (int)ti.yDrawPos-100, ti.originalScale);

            int rnd = Game1.rnd.Next(100);

            // A roll of 0 to 50 gives +400 X and 51 to 99 gives -400 X; both start at -800 Y.
            if (rnd <= MAX_NUM_CARS_PER_SEGMENT )
            {
                s.Speed = new Vector2(SPEED_REMOVAL_SPRITE_X, SPEED_REMOVAL_SPRITE_Y);
            }
            else
            {
                s.Speed = new Vector2(-SPEED_REMOVAL_SPRITE_X, SPEED_REMOVAL_SPRITE_Y);
            }

            s.AnimateSpeed = SPEED_ANIM_REMOVAL_SPRITE; 

            this.listRemovalSprites.Add( s );

            RemoveRoadItem( ti, true );
        }

        /// <summary>
        /// Frees the slot and returns the sprite, and the shadow if present, to the pool. Pass
        /// false only when the count was already lowered, as Update does after a segment change;
        /// otherwise the count drops twice. Other fields stay until the next Clone overwrites them.
        /// </summary>
        public void RemoveRoadItem(RoadItemInfo ti, bool decrementSegmentCount)
        {
            if ( decrementSegmentCount )
            {
                int modSeg = ti.segment % MAX_MAP_SIZE;
                arrSegNumToRoadItems[modSeg]--;
            }

            ti.inUse = false;
            this.poolRoadItemSprites.Return((AutomatedSprite)ti.sprite);

            if (ti.shadowSprite != null)
            {
                this.poolRoadItemSprites.Return((AutomatedSprite)ti.shadowSprite);
            }
        }

        #region updates/Loading
        /// <summary>
        /// Advances each shared animator once per frame, so all pickups in a group show the same
        /// frame.
        /// </summary>
        private void UpdateRoadObjectAnimators(GameTime gameTime, float delta )
        {
            this.roAnimatorSpecialPickups.Update(gameTime, delta);
            this.roAnimatorBoostAndScorePickups.Update(gameTime, delta);
        }

        private void UpdatePickups(GameTime gameTime)
        {
            double elapsed = gameTime.ElapsedGameTime.TotalSeconds;
        }
        /// <summary>
        /// Adds gravity to each removal sprite, updates it, and queues it once Y passes 730. Queued
        /// sprites are then removed from the list and pooled. Starting at -800 with 1000 added per
        /// second, the Y speed turns positive after 0.8 s.
        /// </summary>
        private void UpdateRemovalSprites( GameTime gameTime )
        {
            float seconds =(float)gameTime.ElapsedGameTime.TotalSeconds;

            this.listRemove.Clear();

            foreach( Sprite s in this.listRemovalSprites )
            {
                // this is the magiv!
                s.Speed += new Vector2( 0, GRAVITY_REMOVAL_SPRITE * seconds );

                s.Update( gameTime, Rectangle.Empty );
                
                if ( s.Position.Y > MAX_REMOVAL_SPRITE_Y )
                {
                    this.listRemove.Add( s );
                }

            }

            foreach( Sprite s in this.listRemove )
            {
                this.listRemovalSprites.Remove( s );
                this.poolRoadItemSprites.Return((AutomatedSprite)s);
            }
        }

        /// <summary>
        /// Runs once per frame. It advances the animators, shrinks and retires crash sprites, moves
        /// every live item, re-files those whose segment changed, drops items out of range, and
        /// finally updates the removal sprites.
        /// </summary>
        public virtual void Update(GameTime gameTime, float lastDelta, float limit)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            UpdateRoadObjectAnimators( gameTime, seconds );

            this.listRemoveCrashSprites.Clear();

            foreach ( AutomatedSprite s in this.listCurrentCrashSprites )
            {
                // Scale drops by 0.82 / 1.5 ≈ 0.547 per second, so a crash sprite reaches zero
                // after 1.5 s. Finished sprites skip their final Update.
                float scaleAmount = originalCrashCarScale/ this.carCrashZoomSpeed;

                s.Scale -= scaleAmount * seconds;

                if (s.Scale <= 0)
                {
                    this.listRemoveCrashSprites.Add(s);
                    continue;
                }

                s.Update(gameTime, new Rectangle(0, 0, 0, 0));
            }

            foreach ( AutomatedSprite s in this.listRemoveCrashSprites )
            {
                 RemoveCrashSprite( s );
            }
            this.listRemoveCrashSprites.Clear();

            this.listAddNewSegment.Clear();

            int i=-1;
            // i follows the foreach position, because the count array is indexed the same way as
            // the slot arrays.
            foreach (RoadItemInfo[] li in mapSegmentToRoadItemInfo)
            {
                i++;

                int numItems = this.arrSegNumToRoadItems[ i ];

                if ( numItems == 0 )
                {
                    continue;
                }

                int inUseFound=0;

                foreach ( RoadItemInfo ri in li)
                {
                    if (!ri.inUse)
                    {
                        continue;
                    }

                    inUseFound++;
                    if ( inUseFound > numItems )
                    {
                        break;
                    }
               
                    // Movement is per call, not scaled by elapsed time: a speed-4 car gains 4
                    // units every frame.
                    ri.yWorldPos += ri.speed * 1f;

                    int newseg = CalcSegmentNum(ri.yWorldPos);


                    // When the segment changes, the old slot's count is lowered at once. The
                    // record stays inUse in its old slot until it is re-filed after the loop, or
                    // removed with false so the count is not lowered again.
                    if ( newseg !=  ri.segment )
                    {
                        // segment has chanegd, remove old mapping
                        int oldModSeg = ri.segment % MAX_MAP_SIZE;
                        this.arrSegNumToRoadItems[ oldModSeg ]--;

                        ri.segment = newseg;

                        // The item is kept only while it is short of maxYWorldPos, the player is
                        // no more than 600 past it, and it is no more than 5600 beyond the player.
                        if ( ri.yWorldPos < maxYWorldPos )
                        {
                            float playerWorldPos = this.theRoad.Player.WorldPosition;

                            // moving back toward player
                            if ((playerWorldPos - ri.yWorldPos) > MAX_DISTANCE_FROM_PLAYER_INFRONT)
                            {
                                RemoveRoadItem(ri, false );
                            }
                            else if (ri.yWorldPos - playerWorldPos > MAX_DISTANCE_FROM_PLAYER_BEHIND)
                            {
                                RemoveRoadItem(ri, false );

                            }
                            else
                            {
                                this.listAddNewSegment.Add(ri);
                            }
                        }
                        else
                        {
                            // remove it
                            RemoveRoadItem(ri, false );
                        }
                    }
                    else
                    {
                        // Items that stay in their segment are still dropped once the player is
                        // more than 600 beyond them. true is passed here because their count has
                        // not been lowered yet.
                        if ((this.theRoad.Player.WorldPosition - ri.yWorldPos) > MAX_DISTANCE_FROM_PLAYER_INFRONT)
                        {
                            // look FAR back at the road :)
                            RemoveRoadItem(ri, true );
                        }
                    }
                }
            }

            // Re-filed with false, so these old slot records are neither reset nor pooled.
            // AddRoadItemInfo copies each into a free slot of its new segment and frees the old
            // one.
            foreach (RoadItemInfo r in listAddNewSegment)
            {
                AddRoadItemInfo(r, false );
            }

            UpdatePickups( gameTime );

            UpdateRemovalSprites( gameTime );
        }
        #endregion
    }
}

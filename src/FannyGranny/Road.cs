using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using Microsoft.Xna.Framework.Input;
using BelnoTor;


namespace FannyGranny
{
    public class Road
    {
        private enum eLineType
        {
            ROAD,
            LEFT_BORDER,
            RIGHT_BORDER,
            LANE1,
            LANE2
        }

        private class SegmentDraw
        {
            public float position1;
            public float scale1;
            public float offset1;

            public float position2;
            public float scale2;
            public float offset2;

            public bool alternate;
            public bool finishStart;
            public int segmentNumber;

            public bool skip;

            // debug
            public float endProjectedHeight;
            public float currentHeight;
        }

        // Constants
        public const float depthOfField = 560;

        // camera_height needs to take into account that downhill and uphill
        // roads can still be pretty steep, and since the 0.8 matches the duplicated 
        // horizon layer in the background, it will help make hilly terrain look more
        // natural.  Now I realise I should have used gravity to calculate the max velocity
        // and taken into account that we have a limited field of view in terms of segments
        // so that the player has a chance to react but flat segments don't let us see very
        // far anyway.  So for now a quick hack solution seems to work.  The camera effect
        // will make the terrain look a little spacier and has been tried and tested in Super
        // Fanny

        private const float camera_distance = 24;
        private const float camera_height = 460;
        public const int roadSegmentSize = 5;
        private const int numberOfSegmentPerColor = 10;

        public const int NUM_SCENERY_CHANGE_SEGMENTS = 75000;
        public const int NUM_SEGMENTS_PER_SECTION = 7500;          // each level every 3 level its traffic becomes more severe
        public const int NUM_YWORLD_POSITIONS_PER_SECTION = NUM_SEGMENTS_PER_SECTION * roadSegmentSize;

        private float camera_zoom = 60;
        
        private const int STARS_EFFECT_Y_OFFSET = 20;
        private float numZones = 120;
        private float zoneSize = 300;

        private const int PLAYER_OFFSET_SEGMENT = 2;
        int nextCheckpointSegment = NUM_SEGMENTS_PER_SECTION - PLAYER_OFFSET_SEGMENT;
        int nextSceneryChangeSegment = NUM_SCENERY_CHANGE_SEGMENTS - PLAYER_OFFSET_SEGMENT;

        private const int NUM_PLAYER_WIND_BACK_POSITIONS = 100;
        private const float ANIM_SPEED_FLAGS = 0.05f;

        private const int SCORE_PICKUP_BONUS_EVERY = 20;
        private const float SCORE_PICKUP_MIN_TIME = 1.6f;

        private const int BOOST_PICKUP_BONUS_EVERY = 20;
        private const float BOOST_PICKUP_MIN_TIME = 1.6f;

        private const int CHANCE_STRAIGHT_ROAD = 25;

        /// <summary>
        /// The next time we do a house/tree check
        /// we need to allow enough time to generate
        /// all the necessary objects, but not too much
        /// so we give ourselves a bit of window here to make 
        /// sure things get generated/destroyed smoothly as they
        /// move into and out of the draw range.  Also we have
        /// the decoy anim.
        /// </summary>
        private int nextRoadObjectsChangeSegment;

        /// <summary>
        /// The next time we up the severity of the level
        /// </summary>
        private int nextRoadLevelSeveritySegment;


        // if we keep the limits to 25 broadly
        // then the distances between traffic seems just about right
        private const float RD_LEFT = -0.5f;
        private const float RD_RIGHT = 0.5f;
        private const float BRDR_LEFT_LEFT = -0.5f;
        private const float BRDR_LEFT_RIGHT = -0.47f;
        private const float BRDR_RIGHT_LEFT = 0.47f;
        private const float BRDR_RIGHT_RIGHT = 0.5f;
        private const float LANE_LEFT_LEFT = -0.2f;
        private const float LANE_LEFT_RIGHT = -0.17f;
        private const float LANE_RIGHT_LEFT = 0.17f;
        private const float LANE_RIGHT_RIGHT = 0.2f;
        private const float WATER_LEFT = -50;
        private const float WATER_RIGHT = -7.5f;

        private Player player;
        private RoadSceneryGenerator roadScenery;
        private RoadGenerator roadGenerator;
        private RoadItems roadItems;
        private Game1 theGame;
        private float renderWidth;
        private float renderHeight;
        private float viewportWidth;
        private float viewportHeight;
        private float halfWidth;
        private float limit;
        private float lastDelta;
        
        private int prevStartIndex;
        private int prevEndIndex;
        private float baseOffset;
        private List<Sprite> roadItemBuffer = new List<Sprite>(PoolConstants.roadItemBufferCapacity);
        private List<Sprite> spriteBuffer = new List<Sprite>(PoolConstants.roadSpriteBufferCapacity);
        
        private bool isTrafficCollision;
        private bool isNearMiss;

        private float scorePickupTimer;
        private int numScorePickups;
        private int lastBonusMessageScorePickup = -1;

        private float boostPickupTimer;
        private int numBoostPickups;
        private int lastBonusMessageBoostPickup = -1;

        private Road.SegmentDraw[] listSegmentsToDraw;
        
        // Effects
        protected ParticleEffect starBurstEffect;        
        protected ParticleEffect crashEffect;
        protected ParticleEffect boostEffect;
        protected ParticleEffect starsEffect;

        // smoke
        protected ParticleEffect smokeEffect1;
        protected ParticleEffect smokeEffect2;

        // level progress        
        private float[] cacheScale;
        private float[] cacheRoadx1;
        private float[] cacheRoadx2;

        private RoadObjectAnimator roAnimatorFlags = new RoadObjectAnimator(12, ANIM_SPEED_FLAGS);

        private Rectangle[] arrRoadItemCollisionRects = new Rectangle[500];
        private bool[] arrCurrentCollisionIds = new bool[500];

        private List<RoadItems.RoadItemInfo> listRoadItemInfoBuffer = new List<RoadItems.RoadItemInfo>(20);

        private int currentPlayerWindBackSegmentIndex = -1;
        private bool isEndReached;
        private int minYpos = -1;
        private int numLanes = 3;

        // trapezium parameters
        private static float tp_pos1;
        private static float tp_scale1;
        private static float tp_offset1;
        private static float tp_pos2;
        private static float tp_scale2;
        private static float tp_offset2;
        private static float tp_delta1;
        private static float tp_delta2;
        private static Color tp_color;
        private static Road.eLineType tp_lineType;
        private static int tp_segmentNumber;

        #region properties

        public bool IsTrafficCollision
        {
            get { return isTrafficCollision; }
        }

        public bool IsNearMiss
        {
            get { return isNearMiss; }
            set { isNearMiss = value; }
        }

        public RoadObjectAnimator RoadObjectAnimatorFlags
        {
            get { return roAnimatorFlags; }
        }

        public ParticleEffect StarBurstEffect
        {
            get { return starBurstEffect; }
        }

        public ParticleEffect CrashEffect
        {
            get { return crashEffect; }
        }

        public ParticleEffect BoostEffect
        {
            get { return boostEffect; }
        }

        public ParticleEffect StarsEffect
        {
            get { return starsEffect; }
        }

        public ParticleEffect SmokeEffect1
        {
            get { return smokeEffect1; }
        }

        public ParticleEffect SmokeEffect2
        {
            get { return smokeEffect2; }
        }


        public int NumLanes
        {
            get { return numLanes; }
            set
            {
                numLanes = value;
            }
        }

        public bool IsEndReached
        {
            get { return isEndReached; }
        }

        public Player Player
        {
            get { return player; }
        }

        public RoadSceneryGenerator RoadSceneryGenerator
        {
            get { return roadScenery; }
        }


        #endregion

        public Road(Game1 theGame, bool isGameActive)
        {
            this.theGame = theGame;
            player = new Player(theGame, this);            
            roadGenerator = new RoadGeneratorDynamic(theGame, this, numZones, zoneSize, roadSegmentSize, depthOfField);
            roadScenery = new RoadSceneryGeneratorDynamic(theGame, this, numZones, zoneSize, roadSegmentSize, depthOfField, roadGenerator.NumTotalSegments, isGameActive);

            roadItems = new RoadItems(theGame, roadGenerator.MaxWorldPosY, this);

            // Object and severity changes are scheduled one object buffer ahead of the section
            // boundaries so that generation can finish before the player arrives.
            nextRoadObjectsChangeSegment = NUM_SCENERY_CHANGE_SEGMENTS - roadScenery.SizeRoadObjectBuffer - PLAYER_OFFSET_SEGMENT;
            nextRoadLevelSeveritySegment = NUM_SEGMENTS_PER_SECTION - roadScenery.SizeRoadObjectBuffer - PLAYER_OFFSET_SEGMENT;

            // optimisation, no need to pass this many parameters every frame to the
            // rumblers
            theGame.GamePlayStateManager.HUD.LevelProgressBar.MaxLogicalValue = NUM_YWORLD_POSITIONS_PER_SECTION;

            AllocateDrawSegments();

        }

        public int GetSegmentNumberForWorldPosition(int yWorldPos)
        {
            return yWorldPos / roadSegmentSize;
        }

        public virtual void Initialize(int renderWidth, int renderHeight, int viewportWidth, int viewportHeight)
        {
            this.renderWidth = renderWidth;
            this.renderHeight = renderHeight;
            this.viewportWidth = viewportWidth;
            this.viewportHeight = viewportHeight;
            halfWidth = renderWidth / 2;

            // the player should never get too close to the terminating point
            // on the road (but have plenty of gentle curves to use up the space until
            // that point is reached)
            float completionWorldPos = (roadGenerator.NumTotalSegments  - depthOfField) * roadSegmentSize - 1;
            
            player.Initialize(renderWidth, renderHeight, viewportWidth, viewportHeight, completionWorldPos);
            roadScenery.Initialize(renderWidth, renderHeight, viewportWidth, viewportHeight);
            // iffy to have this here, but required for dynamic allocation of buffers
            roadScenery.GenerateRoadObjects();
            roadGenerator.GenerateRoad();
            
            DrawingPrimitives.Initialize(theGame);
            // The caches are indexed by screen row, one entry per row of the render target.
            cacheRoadx1 = new float[renderHeight];
            cacheRoadx2 = new float[renderHeight];
            cacheScale = new float[renderHeight];

            roadItems.Initialize(renderWidth, renderHeight, roadSegmentSize);
        }


        public virtual void LoadContent()
        {
            player.LoadContent();
            roadScenery.LoadContent();
            roadItems.LoadContent();
            // The road limit needs the player's width, so it is computed after the player content
            // loads.
            CalcRoadLimit();

            starBurstEffect = theGame.Content.Load<ParticleEffect>("Emitters/StarBurst");
            starBurstEffect.LoadContent(theGame.Content);
            starBurstEffect.Initialise();

            crashEffect = theGame.Content.Load<ParticleEffect>("Emitters/Crash1");
            crashEffect.LoadContent(theGame.Content);
            crashEffect.Initialise();

            boostEffect = theGame.Content.Load<ParticleEffect>("Emitters/Boost");
            boostEffect.LoadContent(theGame.Content);
            boostEffect.Initialise();

            starsEffect = theGame.Content.Load<ParticleEffect>("Emitters/stars");
            starsEffect.LoadContent(theGame.Content);
            starsEffect.Initialise();

            smokeEffect1 = theGame.Content.Load<ParticleEffect>("Emitters/Smoke");
            smokeEffect1.LoadContent(theGame.Content);
            smokeEffect1.Initialise();
            // The second smoke effect is a copy of the first, so the two can be triggered
            // independently.
            smokeEffect2 = smokeEffect1.DeepCopy();
            smokeEffect2.LoadContent(theGame.Content);
            smokeEffect2.Initialise();

        }

        private void CalcRoadLimit()
        {
            float scale = camera_zoom / camera_distance;
            float roadx1 = renderWidth / 2 + RD_LEFT * scale * renderWidth;
            // Horizontal limit for the player: the road's left edge at zoom scale 2.5 plus the
            // space left beside the car.
            limit = Math.Abs(roadx1) + ((renderWidth / 2) - player.getLimitWidth() / 2);
        }

        /// <summary>
        /// The cached per-row accessors return -1 for rows outside the area drawn this frame.
        /// Callers must check for that value before using the result.
        /// </summary>
        public float GetScale(int yPos)
        {
            if (yPos >= renderHeight || yPos < minYpos)
            {
                return -1;
            }

            return cacheScale[yPos];
        }

        public float GetReciprocalScale(int yPos)
        {
            if (yPos >= renderHeight || yPos < minYpos)
            {
                return -1;
            }

            // This has no zero guard. A row whose cached width was zero yields infinity.
            return 1 / cacheScale[yPos];
        }

        public int GetRoadX1(int yPos)
        {
            if (yPos >= renderHeight || yPos < minYpos)
            {
                return -1;
            }

            return (int)cacheRoadx1[yPos];
        }

        public int GetRoadX2(int yPos)
        {
            if (yPos >= renderHeight || yPos < minYpos)
            {
                return -1;
            }

            return (int)cacheRoadx2[yPos];
        }

        public int GetRoadWidth(int yPos)
        {
            if (yPos >= renderHeight || yPos < minYpos)
            {
                return -1;
            }

            return (int)(cacheRoadx2[yPos] - cacheRoadx1[yPos]);
        }

        public int GetLaneWidth(int yPos)
        {
            if (yPos >= renderHeight || yPos < minYpos)
            {
                return -1;
            }

            // Integer division: the lane width is rounded down to whole pixels.
            return (GetRoadWidth(yPos) / numLanes);
        }

        /// <summary>
        /// A segment covers 5 world units. For example, segment 3 covers 15..19.
        /// </summary>
        private void GetWorldYRangeForSegment(int segmentNumber, ref int outYStart, ref int outYEnd)
        {
            outYStart = segmentNumber * roadSegmentSize;
            outYEnd = outYStart + roadSegmentSize - 1;
        }

        private static Profiler drawProfiler = new Profiler("Draw");        
        private static Profiler drawTrapProfiler = new Profiler("DrawTrapezium");
        private static Rectangle lineRect = new Rectangle(1, 1, 1, 1);
        private static bool skipDraw = false;
        private static int currentStep = 1;

        private void DrawTrapezium(SpriteBatch spriteBatch, float pos1, float scale1, float offset1, float pos2, float scale2,
            float offset2, float delta1, float delta2, Color color, Road.eLineType lineType, int segmentNumber)
        {
            // A delta is a horizontal fraction of the render width relative to the centre. For
            // example, -0.5 on a 1280-wide target is 640 pixels left before scaling.
            float x11 = delta1 * renderWidth;

            float dx = (x11 * scale1 + offset1);
            float x1_1 = halfWidth + dx;
            dx = (x11 * scale2 + offset2);
            float x1_2 = halfWidth + dx;


            float x21 = delta2 * renderWidth;

            dx = (x21 * scale2 + offset2);
            float x2_1 = halfWidth + dx;
            dx = (x21 * scale1 + offset1);
            float x2_2 = halfWidth + dx;

            // instead of drawing horizontally by stretching to the edges
            // of the trapezium, make a 1 pixel high rectangle and pull it
            // down the screen, simillar to glide/perception but not as complicated.
            // i can alter the colours as it goes which opens up a lot of options.
            // I can draw the the same trapezium more rects for curves.  Other possibilities
            // are that now I have lines to play with once combined with collision 
            // detection I can add some dotted lines
            float lineRectHeight = (int)Math.Abs(pos1 - pos2);
            float inverseHeight = 1f / lineRectHeight;
            for (int y = 0; y < lineRectHeight; y++)
            {
                float alpha = y * inverseHeight;
                float sx1 = x1_1 + (x1_2 - x1_1) * alpha;
                float sx2 = x2_2 + (x2_1 - x2_2) * alpha;
                float yPos = pos1 - y;

                // When curve offsets make the edges cross, the left and right ends are swapped so
                // that the rectangle width stays positive.
                if (x2_2 > x1_1)
                {
                    lineRect.X = (int)sx1;
                    lineRect.Y = (int)yPos;
                    lineRect.Width = (int)(sx2 - sx1);
                }
                else
                {
                    lineRect.X = (int)sx2;
                    lineRect.Y = (int)yPos;
                    lineRect.Width = (int)(sx1 - sx2);
                }

                spriteBatch.Draw(DrawingPrimitives.lineTexture, lineRect, color);

                // minYpos records the highest screen row written this frame. The Get accessors
                // return -1 above it, where the caches hold stale values.
                if (yPos < minYpos)
                {
                    minYpos = (int)yPos;
                }

                // Only the road surface fills the per-row caches. Borders, lanes and water draw
                // without touching them.
                if (yPos < renderHeight)
                {
                    switch (lineType)
                    {
                        case eLineType.ROAD:
                            // Later, nearer segments overwrite rows set by further ones, so each
                            // row ends up holding the frontmost road edge.
                            cacheRoadx1[(int)yPos] = sx1;
                            cacheRoadx2[(int)yPos] = sx2;
                            cacheScale[(int)yPos] = (sx2 - sx1) / renderWidth;
                            break;
                    }
                }
            }
        }

        private void DrawTrapezium(SpriteBatch spriteBatch)
        {
            float x11 = tp_delta1 * renderWidth;

            float dx = (x11 * tp_scale1 + tp_offset1);
            float x1_1 = halfWidth + dx;
            dx = (x11 * tp_scale2 + tp_offset2);
            float x1_2 = halfWidth + dx;


            float x21 = tp_delta2 * renderWidth;

            dx = (x21 * tp_scale2 + tp_offset2);
            float x2_1 = halfWidth + dx;
            dx = (x21 * tp_scale1 + tp_offset1);
            float x2_2 = halfWidth + dx;

            // instead of drawing horizontally by stretching to the edges
            // of the trapezium, make a 1 pixel high rectangle and pull it
            // down the screen, simillar to glide/perception but not as complicated.
            // i can alter the colours as it goes which opens up a lot of options.
            // I can draw the the same trapezium more rects for curves.  Other possibilities
            // are that now I have lines to play with once combined with collision 
            // detection I can add some dotted lines
            float lineRectHeight = (int)Math.Abs(tp_pos1 - tp_pos2);
            float inverseHeight = 1f / lineRectHeight;
            // At speed, rows are stepped two at a time, with two-pixel-high rectangles, to halve
            // the draw calls. Cache rows in between then keep values from earlier writes.
            for (int y = 0; y < lineRectHeight; y+= currentStep)
            {
                float alpha = y * inverseHeight;
                float sx1 = x1_1 + (x1_2 - x1_1) * alpha;
                float sx2 = x2_2 + (x2_1 - x2_2) * alpha;
                float yPos = tp_pos1 - y;
                // The height is shared static state and is left at currentStep after the loop.
                lineRect.Height = currentStep;

                if (x2_2 > x1_1)
                {
                    lineRect.X = (int)sx1;
                    lineRect.Y = (int)yPos;
                    lineRect.Width = (int)(sx2 - sx1);
                }
                else
                {
                    lineRect.X = (int)sx2;
                    lineRect.Y = (int)yPos;
                    lineRect.Width = (int)(sx1 - sx2);
                }

                // A decoy segment still runs the loop so that the caches and minYpos are updated.
                // Only the draw call is suppressed.
                if (!skipDraw)
                {
                    spriteBatch.Draw(DrawingPrimitives.lineTexture, lineRect, tp_color);
                }

                if (yPos < minYpos)
                {
                    minYpos = (int)yPos;
                }

                if (yPos < renderHeight)
                {
                    switch (tp_lineType)
                    {
                        case eLineType.ROAD:
                            cacheRoadx1[(int)yPos] = sx1;
                            cacheRoadx2[(int)yPos] = sx2;
                            cacheScale[(int)yPos] = (sx2 - sx1) / renderWidth;
                            break;
                    }
                }
            }
        }

        private void AddRoadItemsReadyForDraw(float pos1, float scale1, float offset1, float pos2, float scale2,
            float offset2, int segmentNumber, float ymax, float segy)
        {
            List<RoadItems.RoadItemInfo> listRoadItemInfo = roadItems.GetRoadItemInfo(segmentNumber);

            // no results?
            if (listRoadItemInfo == null)
            {
                return;
            }

            float roadNumSegs = (int)Math.Abs(pos1 - pos2);
            float roadRecip = 1;
            if (roadNumSegs > 0)
            {
                roadRecip = 1 / roadNumSegs;
            }

            // now ordered from furthest to closest (I found that drawing the closest
            // at the front and applying depth worked)
            foreach (RoadItems.RoadItemInfo ti in listRoadItemInfo)
            {
                // The draw count drives the appear effect for special pickups. It counts calls to
                // this method, including calls for segments hidden by hills.
                ti.numTimesDrawn++;
                // get the the start position of the block relative to the segment it lies in
                float wy = ti.yWorldPos % roadSegmentSize;

                // convert to segment range
                float wzz = (wy / roadSegmentSize) * roadNumSegs;

                // turn back around to find y position of object in world
                float segyey = segy - wzz;

                float wDelta = scale1 - scale2;
                // The scale is interpolated between the segment's two ends so that an item shrinks
                // smoothly as it moves through the segment.
                float wScale = scale1 - ((wy / roadSegmentSize) * wDelta);


                // based on above wzz, lerp(interpolate between two 
                // values) the new x1 and x2 to match the new roadx1 and 
                // roadx2
                float x1 = renderWidth / 2 + BRDR_LEFT_LEFT * renderWidth * scale1
                    + offset1;
                float x2 = renderWidth / 2 + BRDR_LEFT_LEFT * renderWidth * scale2
                    + offset2;
                float x3 = renderWidth / 2 + BRDR_RIGHT_RIGHT * renderWidth * scale2
                    + offset2;
                float x4 = renderWidth / 2 + BRDR_RIGHT_RIGHT * renderWidth * scale1
                    + offset1;

                // The road edges are interpolated at the item's depth, so items follow the curve
                // between segment ends.
                float snsx1 = MathHelper.Lerp(x1, x2, wzz * roadRecip);
                float snsx2 = MathHelper.Lerp(x4, x3, wzz * roadRecip);

                // create a line that we can place a potential wall
                // at different positions on.  Boxes more specific to colour
                // always on left (red) and right (blue)
                float newLineWidth = snsx2 - snsx1;
                float eachLanePos = newLineWidth / numLanes;

                // xPosDelta is a fraction across the full road width. The sprite is then centred
                // within one lane width.
                float finalXpos = snsx1 + ti.xPosDelta * newLineWidth;
                Sprite speedySprite = null;

                switch (ti.masterType)
                {
                    case RoadItems.eMasterType.CAR:                        

                        speedySprite = ti.sprite;

                        // scale for hill depth
                        speedySprite.Scale = ti.originalScale * wScale;
                        // adjust for scale
                        finalXpos = finalXpos + (eachLanePos - speedySprite.WidthScaled) / 2;

                        speedySprite.Position = new Vector2(finalXpos, segyey);
                        speedySprite.positionWorld = new Vector2(0, ti.yWorldPos);
                        speedySprite.MaxY = ymax;
                        speedySprite.SegY = segy;

                        // save these for collision and lane hopping detection
                        ti.xDrawPos = finalXpos;
                        ti.yDrawPos = segyey;
                        ti.scale = speedySprite.Scale;

                        roadItemBuffer.Add(speedySprite);
                        break;

                    case RoadItems.eMasterType.SPECIAL_PICKUP:
                        KeyboardState keystate = Keyboard.GetState();
                        
                        speedySprite = ti.sprite;

                        // scale for hill depth
                        speedySprite.Scale = ti.originalScale * wScale;
                        // adjust for scale
                        finalXpos = finalXpos + (eachLanePos - speedySprite.WidthScaled) / 2;

                        speedySprite.YAdjustment = ti.yOffset;
                        speedySprite.Position = new Vector2(finalXpos, segyey);
                        speedySprite.positionWorld = new Vector2(0, ti.yWorldPos);
                        speedySprite.MaxY = ymax;
                        speedySprite.SegY = segy;

                        ti.xDrawPos = finalXpos;
                        ti.yDrawPos = segyey;
                        ti.scale = speedySprite.Scale;

                        speedySprite.ShadowSourceRect = ti.shadowSourceRect;
                        speedySprite.ShadowOffsetX = ti.shadowOffsetX;
                        speedySprite.ShadowOffsetY = ti.shadowOffsetY;
                        speedySprite.ShadowRotationRadians = ti.shadowRotationRadians;
                        speedySprite.ShadowZoomX = ti.shadowZoomX;
                        speedySprite.ShadowZoomY = ti.shadowZoomY;
                        speedySprite.ForceShadow = true;
                        roadItemBuffer.Add(speedySprite);

                        // for the first 10 times drawn blink a star
                        // and play a noise on the first to let the player know
                        // this is a random possibility
                        if (ti.numTimesDrawn < numberOfSegmentPerColor)
                        {
                            starsEffect.Trigger(new Vector2(ti.xDrawPos,
                                ti.yDrawPos - speedySprite.HeightScaled - STARS_EFFECT_Y_OFFSET));
                           
                            if (ti.numTimesDrawn == 1)
                            {
                                theGame.SoundManager.PlaySpecialAppearSound();
                            }
                        }
                        
                        break;

                    case RoadItems.eMasterType.BOOST_PICKUP:
                    case RoadItems.eMasterType.SCORE_PICKUP:
                        speedySprite = ti.sprite;
                        // scale for hill depth
                        speedySprite.Scale = ti.originalScale * wScale;
                        // adjust for scale
                        finalXpos = finalXpos + (eachLanePos - speedySprite.WidthScaled) / 2;

                        speedySprite.YAdjustment = ti.yOffset;
                        speedySprite.Position = new Vector2(finalXpos, segyey);
                        speedySprite.positionWorld = new Vector2(0, ti.yWorldPos);
                        speedySprite.MaxY = ymax;
                        speedySprite.SegY = segy;

                        ti.xDrawPos = finalXpos;
                        ti.yDrawPos = segyey;
                        ti.scale = speedySprite.Scale;

                        speedySprite.ShadowSourceRect = ti.shadowSourceRect;
                        speedySprite.ShadowOffsetX = ti.shadowOffsetX;
                        speedySprite.ShadowOffsetY = ti.shadowOffsetY;
                        speedySprite.ShadowRotationRadians = ti.shadowRotationRadians;
                        speedySprite.ShadowZoomX = ti.shadowZoomX;
                        speedySprite.ShadowZoomY = ti.shadowZoomY;
                        speedySprite.ForceShadow = true;

                        roadItemBuffer.Add(speedySprite);

                        break;
                }

                if (ti.roAnimator != null)
                {
                    speedySprite.CurrentFrame = ti.roAnimator.FrameNumber;   
                }
                
                // The collision rectangle is stored by item id. ids must stay below 500, and the
                // rectangle is only refreshed while the item is being drawn.
                arrRoadItemCollisionRects[ti.id].X = (int)(speedySprite.Position.X);
                arrRoadItemCollisionRects[ti.id].Y = (int)(speedySprite.Position.Y - speedySprite.HeightScaled + (speedySprite.YAdjustment * speedySprite.Scale));
                arrRoadItemCollisionRects[ti.id].Width = (int)(speedySprite.WidthScaled);
                arrRoadItemCollisionRects[ti.id].Height = (int)(speedySprite.HeightScaled);

                // add a separate shadow sprite for cars only
                if (ti.masterType == RoadItems.eMasterType.CAR)
                {
                    Sprite shadowSprite = ti.shadowSprite;

                    // allow some overlapping of shadows and contiguous segments but without a big overhead
                    shadowSprite.Position = new Vector2((int)finalXpos, (int)segyey);
                    shadowSprite.Scale = speedySprite.Scale;
                    shadowSprite.MaxY = ymax;
                    shadowSprite.SegY = segy;
                    shadowSprite.positionWorld = new Vector2(0, ti.yWorldPos);

                    roadItemBuffer.Add(shadowSprite);
                }
            }
        }

        private void AllocateDrawSegments()
        {
            // There is one draw slot per visible segment, allocated once and reused every frame.
            listSegmentsToDraw = new SegmentDraw[(int)depthOfField];
            for (int i = 0; i < depthOfField; ++i)
            {
                listSegmentsToDraw[i] = new SegmentDraw();
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Reset so that the trapezium pass can lower it to the topmost road row drawn this
            // frame.
            minYpos = Int32.MaxValue;
            roadScenery.Draw(gameTime, spriteBatch, -player.Posx);
            
            int lastPos1 = -1;
            int lastPos2 = -1;

            foreach (SegmentDraw sd in listSegmentsToDraw)
            {
                bool skipDecoy = false;
                if (!sd.skip)
                {
                    // if the current pos is the same at the last set it's as good as being the same
                    // set it to decoy.  humans aren't that perceptive anyway, but this might
                    // help identify nearby traffic approaching
                    if (lastPos1 == ((int)sd.position1 ) &&
                        lastPos2 == ((int)sd.position2) )
                    {
                        skipDecoy = true;
                    }

                    lastPos1 = (int)sd.position1;
                    lastPos2 = (int)sd.position2;

                    DrawSegment(spriteBatch, sd.position1, sd.scale1, sd.offset1, sd.position2, sd.scale2,
                        sd.offset2, sd.alternate, sd.finishStart, sd.segmentNumber, skipDecoy);
                }
            }
            
            DrawRoadObjectsAndItems(spriteBatch, gameTime, spriteBuffer, roadItemBuffer);

            roadItems.Draw(gameTime, spriteBatch);
        }

        private void UpdateRoad(GameTime gameTime)
        {
            spriteBuffer.Clear();
            roadItemBuffer.Clear();

            // Absolute segment under the player. The cast to uint assumes WorldPosition is not
            // negative.
            uint pos = (uint)Math.Floor(player.WorldPosition / roadSegmentSize);

            // wouldn't have to do this if roadsize() were fixed but it's not
            if (roadGenerator.NumTotalSegments >= 0 && (pos >= (roadGenerator.NumTotalSegments - depthOfField - 1)))
            {
                isEndReached = true;
                pos = (uint)(roadGenerator.NumTotalSegments - depthOfField - 2);
            }


            // The current index sits PLAYER_OFFSET_SEGMENT segments behind the player so that the
            // segment under the car is drawn too. It can be negative for the first two segments.
            int startIndex = CalcCurrentIndex();

            // moved here from inside GenerateSegments due to street memory clean up
            if (startIndex != prevStartIndex)
            {
                roadGenerator.GenerateNextSegments(startIndex - prevStartIndex, startIndex, prevStartIndex);

                // aha, what? - i pulled generate road objects out of the roadgeneratedynamic
                // as it created a circular dependency...
                roadScenery.GenerateNextRoadObjects(startIndex - prevStartIndex);
            }
            prevStartIndex = startIndex;

            // start, finish, hill rendering all done with heights and 
            // increasing/decreasing curve factory.
            float distanceToEndOfPlayerSegment = ((pos - PLAYER_OFFSET_SEGMENT) * roadSegmentSize) - player.WorldPosition;
            RoadSegment playerSegment =
                    ((RoadGeneratorDynamic)roadGenerator).
                    roadSegments[(startIndex) % RoadGeneratorDynamic.numMaxSegmentsInMem];

            float maxy = float.PositiveInfinity;

            // The stripe phase is derived from the absolute segment, so stripes stay fixed to the
            // road as the window scrolls. For example, pos 37 gives phase 17.
            uint colourPos = pos % 20;

            // do a quick lerp between the current and next segments, this removes the jitter when when
            // we pass the next segment heights to the rest of the algorythm.  I think the jitter is due to the
            // re-alignment of the road each time I pass over a beat
            float deadHeight =
                    ((RoadGeneratorDynamic)roadGenerator).
                    roadSegments[(pos) % RoadGeneratorDynamic.numMaxSegmentsInMem].height;

            
            float deadNextHeight = ((RoadGeneratorDynamic)roadGenerator).roadSegments[(pos + 1) %
                RoadGeneratorDynamic.numMaxSegmentsInMem].height;

            // Fraction of the way through the current segment, from 0 up to just under 1. Lerping
            // heights and curves by it removes the per-segment jump in camera height and curve
            // offset.
            float currRatio = player.WorldPosition % roadSegmentSize;
            float playerSegmentRatio = ( currRatio) / roadSegmentSize;            

            // The camera floats at a fixed height above the interpolated road height, so it rides
            // over hills.
            float cameraHeight = camera_height + deadHeight + ((deadNextHeight - deadHeight) * playerSegmentRatio);

            baseOffset = playerSegment.curve + ((((RoadGeneratorDynamic)roadGenerator).roadSegments[((startIndex + 1)) %
                RoadGeneratorDynamic.numMaxSegmentsInMem].curve - playerSegment.curve) * playerSegmentRatio);

            // lastDelta combines the steering position with twice the road curve. The road,
            // scenery and player updates all receive it so that they agree on the horizontal
            // shift.
            lastDelta = player.Posx - (baseOffset * 2);

            roadScenery.UpdateHorizon(cameraHeight, camera_height);

            // create the next set of segments.  Important to start from back to front
            int s = (int)depthOfField;
            int startCounter = 0;
            // Segments are walked from the player outward, so maxy shrinks as the road rises. A
            // segment whose near edge is not below its far edge is hidden behind a nearer hill and
            // is marked skip rather than drawn.
            while (s > 0)
            {
                int segNum = startIndex + 1;
                RoadSegment curRoadSegment = ((RoadGeneratorDynamic)roadGenerator).
                    roadSegments[(segNum) % RoadGeneratorDynamic.numMaxSegmentsInMem];

                // Perspective projection: the height difference is scaled by camera_distance over
                // the distance to the segment. Ceiling on the near edge and floor on the far edge
                // make neighbouring trapeziums overlap by up to a pixel instead of leaving gaps.
                float sp1 = (float)Math.Ceiling((cameraHeight - playerSegment.height) * camera_distance / (camera_distance + distanceToEndOfPlayerSegment));
                float sp2 = (float)Math.Floor((cameraHeight - curRoadSegment.height) * camera_distance / (camera_distance + distanceToEndOfPlayerSegment + roadSegmentSize));

                // The width scale falls off the same way. At the player segment with zero
                // distance, 60/24 = 2.5. One segment further on it is 60/29, about 2.07.
                float sp1scale = camera_zoom / (camera_distance + distanceToEndOfPlayerSegment);
                float sp2scale = camera_zoom / (camera_distance + distanceToEndOfPlayerSegment + roadSegmentSize);

                // draw the road from back to front
                float new_ymax = Math.Min(maxy, sp1);

                // get the segments at opposite ends of the current segment
                // using a one pixel wide backing would work better in this case
                // so that the height get to be small specks at the top of the screen
                RoadSegment newRoadSegment = curRoadSegment;

                float new_scale1 = sp1scale;
                float new_scale2 = sp2scale;

                float roadx1 = renderHeight / 2 + new_ymax;
                float roadx2 = renderHeight / 2 + sp2;

                // Only segments with a positive on-screen height get draw data. Road items and
                // scenery below are still collected for skipped segments, and MaxY clips them
                // against the nearer hill.
                if (new_ymax > sp2)
                {                    
                    listSegmentsToDraw[startCounter].position1 = roadx1;
                    listSegmentsToDraw[startCounter].scale1 = new_scale1;
                    // Curve offsets are taken relative to baseOffset and shifted by the player's
                    // lateral position scaled by depth. Near segments therefore slide more than
                    // far ones when steering.
                    listSegmentsToDraw[startCounter].offset1 = playerSegment.curve - baseOffset - lastDelta * new_scale1;
                    listSegmentsToDraw[startCounter].position2 = roadx2;
                    listSegmentsToDraw[startCounter].scale2 = new_scale2;
                    listSegmentsToDraw[startCounter].offset2 = newRoadSegment.curve - baseOffset - lastDelta * new_scale2;
                    // colourPos cycles 0..19, so stripes alternate every 10 segments: 10 light,
                    // then 10 dark.
                    listSegmentsToDraw[startCounter].alternate = colourPos < 10;
                    // The start block is drawn when the walk reaches segment 2, and the finish
                    // block one window before the end of the generated road.
                    listSegmentsToDraw[startCounter].finishStart = startIndex == 2 || ((roadGenerator.NumTotalSegments >= 0) && (startIndex == (roadGenerator.NumTotalSegments - depthOfField)));
                    listSegmentsToDraw[startCounter].segmentNumber = startIndex;
                    listSegmentsToDraw[startCounter].skip = false;
                }
                else
                {
                    listSegmentsToDraw[startCounter].skip = true;
                }

                // add roadobjects and items for drawing
                AddRoadItemsReadyForDraw(roadx1, new_scale1,
                    playerSegment.curve - baseOffset - lastDelta * new_scale1, roadx2, new_scale2,
                    newRoadSegment.curve - baseOffset - lastDelta * new_scale2, startIndex,
                    renderHeight / 2 + maxy, renderHeight / 2 + sp1);


                // collect the road objects for this on screen segment, each draw call will be much simpler
                // and I have the height info of the segement that I need for the rocks moving up and down the hills
                List<RoadObject> roadObjects = roadScenery.GetRoadObjects(startIndex);

                // no results?
                if (roadObjects != null)
                {
                    foreach (RoadObject ro in roadObjects)
                    {
                        if (ro != null)
                        {
                            int offsetx = 0;
                            int offsety = 0;
                            float objx = 0;
                            float objy = 0;
                            offsetx = (int)(ro.ox);
                            offsety = (int)(ro.oy);

                            #region scale code

                            // xAdjustOff stuff a bit magic, but works great
                            float xAdjustOff = ((renderWidth / 2) - (ro.xOffset * renderWidth) * (new_scale1));
                            objx = (xAdjustOff) + (playerSegment.curve - baseOffset - ((player.Posx - (baseOffset * 2))) * (new_scale1));
                            objy = (float)(renderHeight / 2 + sp1);

                            #endregion

                            // need to sort before draw if transparency is required
                            Sprite speedySprite = ro.sprite;
                            speedySprite.Position = new Vector2(objx, objy);

                            if (ro.roAnimator != null)
                            {
                                speedySprite.CurrentFrame = ro.roAnimator.FrameNumber;
                            }

                            speedySprite.SegY = objy;
                            speedySprite.Scale = 2.5f * new_scale1 * ro.scaleFactor;
                            speedySprite.YAdjustment = ro.yOffset;
                            speedySprite.ShadowSourceRect = ro.shadowSourceRect;
                            speedySprite.ShadowOffsetX = ro.shadowOffsetX;
                            speedySprite.ShadowOffsetY = ro.shadowOffsetY;
                            speedySprite.ShadowRotationRadians = ro.shadowRotationRadians;
                            speedySprite.ShadowZoomX = ro.shadowZoomX;
                            speedySprite.ShadowZoomY = ro.shadowZoomY;
                            speedySprite.ForceNoShadow = ro.forceNoShadow;

                            if (ro.invertXPos)
                            {
                                objx -= (speedySprite.WidthScaled);
                                speedySprite.Position = new Vector2(objx, speedySprite.Position.Y);
                            }

                            // occassionally include a rvere billboard which is probably more
                            // efficient than drawing as a triangle
                            if (ro.flipHorizontal)
                            {
                                speedySprite.SpriteEffects = SpriteEffects.FlipHorizontally;
                            }

                            speedySprite.MaxY = renderHeight / 2 + maxy;
                            speedySprite.origin.X = offsetx;
                            speedySprite.origin.Y = offsety;
                            speedySprite.positionWorld = new Vector2(0, ro.yWorldPos);

                            // collect the draw calls and order
                            spriteBuffer.Add(speedySprite);
                        }
                    }
                }

                // The far edge of this segment becomes the near edge of the next. All per-segment
                // state advances together, so the order of these updates must stay matched.
                maxy = new_ymax;
                startIndex = segNum;
                playerSegment = curRoadSegment;
                distanceToEndOfPlayerSegment += roadSegmentSize;
                colourPos = (colourPos + 1) % 20;

                s--;
                startCounter++;
            }

            // New traffic and special pickups are only generated when the far end of the window
            // has moved, keyed by its world Y.
            if (prevEndIndex != startIndex)
            {
                roadItems.GenerateTrafficDynamic(startIndex * roadSegmentSize, theGame.GamePlayStateManager.Level);

                // don't want these on the main menu
                if (theGame.GamePlayStateManager.currentState != GamePlayStateManager.GameState.InMenu)
                {
                    roadItems.GenerateSpecialPickup(startIndex * roadSegmentSize, theGame.GamePlayStateManager.Level);
                }
            }
            prevEndIndex = startIndex;

            // During a lane hop the car position is re-aligned with the current curve offset.
            if (player.IsLaneHop)
            {
                player.UpdateCarPosition((baseOffset * 2));
            }
        }

        private void DrawSegment(SpriteBatch spriteBatch, float position1, float scale1, float offset1, float position2, float scale2,
            float offset2, bool alternate, bool finishStart, int segmentNumber, bool skipDraw)
        {
            // decoys 
            Road.skipDraw = skipDraw;

            bool lines = alternate;

            Color ig = lines ? roadScenery.listColourLightGrass[roadScenery.currentSceneryIndex] :
                roadScenery.listColourDarkGrass[roadScenery.currentSceneryIndex];

            Color ig2 = lines ? roadScenery.listColourLightGrass[roadScenery.nextSceneryIndex] :
                roadScenery.listColourDarkGrass[roadScenery.nextSceneryIndex];

            Color ib = lines ? roadScenery.listColourBorder1[roadScenery.currentSceneryIndex] :
                roadScenery.listColourBorder2[roadScenery.currentSceneryIndex];

            Color ib2 = lines ? roadScenery.listColourBorder1[roadScenery.nextSceneryIndex] :
                roadScenery.listColourBorder2[roadScenery.nextSceneryIndex];

            Color isi = lines ? roadScenery.listColourLane[roadScenery.currentSceneryIndex] :
                roadScenery.listColourDarkRoad[roadScenery.currentSceneryIndex];

            Color isi2 = lines ? roadScenery.listColourLane[roadScenery.nextSceneryIndex] :
                roadScenery.listColourDarkRoad[roadScenery.nextSceneryIndex];

            Color ic = lines ? roadScenery.listColourLightRoad[roadScenery.currentSceneryIndex] :
                roadScenery.listColourDarkRoad[roadScenery.currentSceneryIndex];

            Color ic2 = lines ? roadScenery.listColourLightRoad[roadScenery.nextSceneryIndex] :
                roadScenery.listColourDarkRoad[roadScenery.nextSceneryIndex];


            // start and finish block
            if (finishStart)
            {
                // The start and finish blocks paint the road, lanes and borders in the lane
                // colour.
                ic = roadScenery.ColourLaneCurrent;
                isi = roadScenery.ColourLaneCurrent;
                ib = roadScenery.ColourLaneCurrent;
            }


            // blended colours
            if (roadScenery.isTransitioning)
            {
                ig = Color.Lerp(ig, ig2, roadScenery.CurrentTransitionAlpha);
                ib = Color.Lerp(ib, ib2, roadScenery.CurrentTransitionAlpha);
                isi = Color.Lerp(isi, isi2, roadScenery.CurrentTransitionAlpha);
                ic = Color.Lerp(ic, ic2, roadScenery.CurrentTransitionAlpha);
            }


            if (!skipDraw)
            {
                // Grass fills the whole row band behind the road. It is skipped for decoys, and
                // the road drawn over it stays in the same place.
                DrawingPrimitives.FillRect(spriteBatch,
                    0,
                    (int)position2,
                    (int)renderWidth,
                    (int)(position1 - position2),
                    ig);
            }

            // see the GDD LD-RoadLayout.Don't need to draw road, water and grass but I do need to get the pixel
            // data for the positional elements
            tp_pos1 = position1;
            tp_scale1 = scale1;
            tp_offset1 = offset1;
            tp_pos2 = position2;
            tp_scale2 = scale2;
            tp_offset2 = offset2;
            tp_segmentNumber = segmentNumber;

            tp_delta1 = RD_LEFT;
            tp_delta2 = RD_RIGHT;
            tp_color = ic;
            tp_lineType = eLineType.ROAD;
            DrawTrapezium(spriteBatch);

            // water on the river levels...
            Color? i;
         
            i = roadScenery.listColourWater[roadScenery.currentSceneryIndex];
            // Only sceneries with a water colour draw the river. It blends towards the next
            // scenery's grass colour, so it fades out when moving to a scenery without water.
            if (i != null)
            {
                if (roadScenery.isTransitioning)
                {
                    i = Color.Lerp(i.Value, ig2, roadScenery.CurrentTransitionAlpha);
                }

                tp_delta1 = WATER_LEFT;
                tp_delta2 = WATER_RIGHT;
                tp_color = i.Value;
                tp_lineType = eLineType.LANE1;
                DrawTrapezium(spriteBatch);
            }
            

            tp_delta1 = BRDR_LEFT_LEFT;
            tp_delta2 = BRDR_LEFT_RIGHT;
            tp_color = ib;
            tp_lineType = eLineType.LEFT_BORDER;
            DrawTrapezium(spriteBatch);

            tp_delta1 = BRDR_RIGHT_LEFT;
            tp_delta2 = BRDR_RIGHT_RIGHT;
            tp_color = ib;
            tp_lineType = eLineType.RIGHT_BORDER;
            DrawTrapezium(spriteBatch);

            // Lane markings are only drawn on stripes where the lane colour differs from the road
            // colour, which gives dashed lines.
            if (isi != ic)
            {
                tp_delta1 = LANE_LEFT_LEFT;
                tp_delta2 = LANE_LEFT_RIGHT;
                tp_color = isi;
                tp_lineType = eLineType.LANE1;
                DrawTrapezium(spriteBatch);

                tp_delta1 = LANE_RIGHT_LEFT;
                tp_delta2 = LANE_RIGHT_RIGHT;
                tp_color = isi;
                tp_lineType = eLineType.LANE2;
                DrawTrapezium(spriteBatch);
            }      
        }

        private void DrawRoadObjectsAndItems(SpriteBatch spriteBatch, GameTime gameTime, List<Sprite> spriteBuffer, List<Sprite> roadItemBuffer)
        {
            // Both buffers are filled near to far. Walking them from their ends draws the furthest
            // first, merging by world Y so that scenery and road items occlude each other
            // correctly.
            int spriteRoIndex = spriteBuffer.Count - 1;
            int roadItemIndex = roadItemBuffer.Count - 1;

            if (spriteRoIndex < 0 && roadItemIndex < 0)
                return;

            // The early return above guarantees that at least one entry exists on the first pass,
            // so a null entry only ever occurs when the other buffer still has items.
            do
            {
                Sprite spriteEntry1 = null;
                Sprite spriteEntry2 = null;

                if (spriteRoIndex >= 0)
                    spriteEntry1 = spriteBuffer[spriteRoIndex];

                if (roadItemIndex >= 0)
                    spriteEntry2 = roadItemBuffer[roadItemIndex];

                if (spriteEntry1 == null)
                {
                    spriteEntry2.DrawMaxY(gameTime, spriteBatch, false);
                    roadItemIndex--;
                }
                else if (spriteEntry2 == null)
                {
                    spriteEntry1.DrawMaxY(gameTime, spriteBatch, true);
                    spriteRoIndex--;
                }
                else if (spriteEntry1.positionWorld.Y > spriteEntry2.positionWorld.Y)
                {
                    spriteEntry1.DrawMaxY(gameTime, spriteBatch, true);
                    spriteRoIndex--;
                }
                else if (spriteEntry2.positionWorld.Y > spriteEntry1.positionWorld.Y)
                {
                    spriteEntry2.DrawMaxY(gameTime, spriteBatch, false);
                    roadItemIndex--;
                }
                else
                {
                    spriteEntry1.DrawMaxY(gameTime, spriteBatch, true);
                    spriteRoIndex--;
                    spriteEntry2.DrawMaxY(gameTime, spriteBatch, false);
                    roadItemIndex--;
                }

            } while (spriteRoIndex >= 0 || roadItemIndex >= 0);
        }

        private void DrawImage(SpriteBatch spriteBatch, float sx, float sy, float sw, float sh, float dx, float dy, float dw, float dh)
        {
            Rectangle src = new Rectangle((int)sx, (int)sy, (int)sw, (int)sh);
            Rectangle dest = new Rectangle((int)dx, (int)dy, (int)dw, (int)dh);
        }

        private int CalcAbsoluteIndex()
        {
            return (int)Math.Floor(player.WorldPosition / roadSegmentSize);
        }

        private int CalcCurrentIndex()
        {
            int pos = (int)Math.Floor(player.WorldPosition / roadSegmentSize);
            return pos - PLAYER_OFFSET_SEGMENT;
        }

        public void HandleInput(GameStateManagement.InputState input, GameTime gameTime)
        {
            player.HandleInput(input, gameTime);
        }

        /// <summary>
        /// The bigger the speed band, the stronger and longer the shake.
        /// </summary>
        private void ShakeCamera(float speed)
        {
            int startNumber;
            int endNumber;
            float alpha;
            float delay;

            if (speed > 40)
            {
                startNumber = 16;
                endNumber = 16;
                alpha = 5;
                delay = .6f;
            }
            else if (speed > 20)
            {
                startNumber = 10;
                endNumber = 10;
                alpha = 4;
                delay = .5f;
            }
            else if (speed > 10)
            {
                startNumber = 6;
                endNumber = 6;
                alpha = 2;
                delay = .4f;
            }
            else
            {
                startNumber = 4;
                endNumber = 4;
                alpha = 1;
                delay = .3f;
            }

            theGame.camera.Shake(startNumber, endNumber, alpha, delay);
        }

        // these are the colours that give each element the most possibility of blending into
        // the background while still standing out.
        private static Color[] arrColours = new Color[] {  
            Color.Red *3,
            Color.Yellow *3, 
            Color.Orange *3, 
            Color.Green *3, 
            new Color(255, 215, 0), 
            new Color(0, 255, 127),
            new Color(0, 255, 255),
            new Color(255, 0, 255),
            new Color(255, 20, 147)
        };

        private Color GetRandomColour()
        {
            int index = Game1.rnd.Next(arrColours.Length);
            return arrColours[index];
        }

        private void CreateStarBurstParticles()
        {
            // Each emitter's first colour interpolator gets three random colours from the table,
            // so every burst looks different.
            foreach (Emitter e in StarBurstEffect)
            {
                foreach (Modifier m in e.Modifiers)
                {
                    if ((m is ColourInterpolatorModifier))
                    {
                        ColourInterpolatorModifier cim = (m as ColourInterpolatorModifier);

                        cim.InitialColour = GetRandomColour().ToVector3();
                        cim.MiddleColour = GetRandomColour().ToVector3();
                        cim.FinalColour = GetRandomColour().ToVector3();

                        break;
                    }
                }
            }

            // The burst is triggered at a fixed screen position, not at the player.
            starBurstEffect.Trigger(new Vector2(690, 410));
        }

        private void CreateCrashRumble(float speed)
        {
            Rumblers rb = theGame.GamePlayStateManager.Rumblers;

            // Rumble strength is the crash speed scaled from 0 to the maximum speed.
            rb.AddRumbleScaled(speed, 0.0f, Player.MaxSpeed, theGame.PlayerIndex);
        }

        private void CreateCrashParticles(Vector2 p, float speed, Vector3 colour)
        {
            foreach (Emitter e in CrashEffect)
            {
                e.ReleaseColour = colour;

                if (speed > 40)
                {
                    e.ReleaseSpeed = new ProjectMercury.VariableFloat() { Value = 1200, Variation = 300 };
                    e.ReleaseQuantity = 20;
                }
                else if (speed > 20)
                {
                    e.ReleaseSpeed = new ProjectMercury.VariableFloat() { Value = 1000, Variation = 300 };
                    e.ReleaseQuantity = 15;
                }
                else if (speed > 10)
                {
                    e.ReleaseSpeed = new ProjectMercury.VariableFloat() { Value = 800, Variation = 100 };
                    e.ReleaseQuantity = 5;
                }
                else
                {
                    e.ReleaseSpeed = new ProjectMercury.VariableFloat() { Value = 450, Variation = 100 };
                    e.ReleaseQuantity = 3;
                }
            }

            CrashEffect.Trigger(p);
        }

        /// <summary>
        /// The player is pushed back 100 world units (20 segments), and the furthest index reached
        /// is remembered.
        /// </summary>
        private void WindBackPlayer()
        {
            int startIndex = CalcCurrentIndex();
            if (startIndex > currentPlayerWindBackSegmentIndex)
            {
                currentPlayerWindBackSegmentIndex = startIndex;
            }

            player.WorldPosition -= NUM_PLAYER_WIND_BACK_POSITIONS;
        }

        float delayCrashSound;

        private bool handleTrafficCollision(GameTime gameTime, float speed, RoadItems.RoadItemInfo ti, int i)
        {
            // player is invincible at the start of game/during walkthrough/after being hit until enables again
            if (player.IsInvincible)
            {
                return false;
            }

            // a crash collision while not boosting and you can't be boosting if you just started playing the
            // game or just recently crashed gives you a few seconds of invincibility - forces a bit of strategy
            // and prevents you from instantly crashing to zero (or we may do this at the slower levels..)            
            if (!player.IsBoosting)
            {
                player.IsInvincible = true;
            }

            // The crash sound is limited to once per 0.1 s. The timer counts down in
            // UpdateCollision.
            if (delayCrashSound <= 0)
            {
                delayCrashSound = 0.1f;
                theGame.SoundManager.PlayPlayerHitCarSound();
            }

            // crash particle effect at the point of collision, factored for different sized crashes
            Vector2 pos = new Vector2(arrRoadItemCollisionRects[i].X + arrRoadItemCollisionRects[i].Width / 2,
                        arrRoadItemCollisionRects[i].Y + (arrRoadItemCollisionRects[i].Height / 2) - 80);

            CreateCrashParticles(pos, speed, ti.colour.ToVector3());

            // if we have just racked up a bonus and are boosting do a destructive join with the 
            // road traffic we have collided with
            if (player.IsBoosting && !arrCurrentCollisionIds[i])
            {
                Vector2 crashItemPos = new Vector2(arrRoadItemCollisionRects[i].X, arrRoadItemCollisionRects[i].Y);
                roadItems.AddCrashSprite(crashItemPos, ti.itemType);
                roadItems.RemoveRoadItem(ti, true);
            }
            else
            {
                // if we aren't boosting reduce the level nicely according to the speed that we had and let
                // the roadItems know something happened so that we can get back to zero
                CreateCrashRumble(player.Speed);
                theGame.SoundManager.StopPlayerMotorSound();
                player.Speed = (Player.Speed) * 0.15f;

                // the bigger the crash, the more noisy the camera gets, need to tweak values for each speed
                // in here of course?
                ShakeCamera(speed);
            }

            // so that we don't get a sound or further deductions or crash animations entering traffic
            // that we've already collided with whilst slowing down
            theGame.GamePlayStateManager.NumCrashesPerStage++;
            
            player.ResetCleanPasses();
            theGame.SoundManager.ResetCleanPassPitch();
            return true;
        }

        private bool HandleSpecialPickupCollision(GameTime gameTime, RoadItems.RoadItemInfo ti, int i, int x, int y)
        {
            bool ret = roadItems.HandleSpecialPickupCollision(gameTime, ti, i);

            theGame.GamePlayStateManager.HUD.AddSpecialPickupMessage(GetScoreForSpecialPickup(ti),
                new Vector2(x, y));

            return ret;
        }


        private bool HandleBoostPickupCollision(GameTime gameTime, RoadItems.RoadItemInfo ti, int i)
        {
            // A pickup within 1.6 s of the last one, or the first of a run, extends the combo. A
            // later one resets it to zero. Messages appear every 20, and the 80th adds applause.
            if (boostPickupTimer < BOOST_PICKUP_MIN_TIME || numBoostPickups == 0)
            {
                numBoostPickups++;
                if (numBoostPickups % BOOST_PICKUP_BONUS_EVERY == 0 &&
                        numBoostPickups > lastBonusMessageBoostPickup)
                {
                    theGame.GamePlayStateManager.HUD.AddBoostCollectorMessage(numBoostPickups);
                    lastBonusMessageBoostPickup = numBoostPickups;
                    theGame.SoundManager.PlayBoostCollectBonusSound();
                    theGame.SoundManager.IncBoostCollectBonusPitch();

                    if (numBoostPickups == (4 * BOOST_PICKUP_BONUS_EVERY))
                    {
                        theGame.SoundManager.PlayApplauseSound();
                        theGame.GamePlayStateManager.HUD.ShowPopOutAlien();
                    }
                }
            }
            else
            {
                theGame.SoundManager.ResetBoostCollectBonusPitch();
                theGame.SoundManager.ResetBoostPickupPitch();
                numBoostPickups = 0;
                lastBonusMessageBoostPickup = -1;
            }

            // remove from the road
            theGame.SoundManager.PlayBoostPickupSound();
            theGame.SoundManager.IncBoostPickupPitch();
            roadItems.RemoveRoadItemWithSprite(ti);

            theGame.GamePlayStateManager.HUD.AddBoostMessage();

            // add the bar points
            theGame.GamePlayStateManager.HUD.BoostBar.Increment();

            // boost bar full this is a special notification - if we are
            // already boosting it's just ignored
            if (theGame.GamePlayStateManager.HUD.BoostBar.IsFull
                && !player.IsBoosting && !player.isBoostReadyNotified)
            {
                // we will allow the player to boost now
                theGame.GamePlayStateManager.HUD.AddBoostReadyMessage();
                theGame.SoundManager.PlayBoostReadySound();
                player.isBoostReadyNotified = true;
            }

            boostPickupTimer = 0;
            return true;
        }

        private int GetScoreForSpecialPickup(RoadItems.RoadItemInfo ti)
        {
            int score = Scores.special_default;
            switch (ti.itemType)
            {
                case RoadItems.eItemType.SPECIAL_PICKUP_GEMBLUE:
                    score = Scores.special_gemblue;
                    break;
                case RoadItems.eItemType.SPECIAL_PICKUP_GEMRED:
                    score = Scores.special_gemred;
                    break;
                case RoadItems.eItemType.SPECIAL_PICKUP_GOLDBARS:
                    score = Scores.special_goldbars;
                    break;
            }

            return score;
        }

        private int GetScoreForPickup(RoadItems.RoadItemInfo ti)
        {
            int score = 0;
            switch (ti.itemType)
            {
                case RoadItems.eItemType.SCORE_PICKUP_SMILEY:
                    score = Scores.smiley;
                    break;

                case RoadItems.eItemType.SCORE_PICKUP_HEART:
                    score = Scores.heart;
                    break;

                case RoadItems.eItemType.SCORE_PICKUP_GOLDBARS:
                    score = Scores.goldbars;
                    break;

                case RoadItems.eItemType.SCORE_PICKUP_RUBIK:
                    score = Scores.rubik;
                    break;

                case RoadItems.eItemType.SCORE_PICKUP_GEMRED:
                    score = Scores.gemred;
                    break;

                case RoadItems.eItemType.SCORE_PICKUP_GEMBLUE:
                    score = Scores.gemblue;
                    break;
                case RoadItems.eItemType.SCORE_PICKUP_STAR:
                    score = Scores.star;
                    break;
            }

            return score;
        }

        private bool HandleScorePickupCollision(GameTime gameTime, RoadItems.RoadItemInfo ti, int i)
        {
            // combo collector for 20 in a row
            if (scorePickupTimer < SCORE_PICKUP_MIN_TIME || numScorePickups == 0)
            {
                numScorePickups++;
                if (numScorePickups % SCORE_PICKUP_BONUS_EVERY == 0 &&
                        numScorePickups > lastBonusMessageScorePickup)
                {
                    theGame.GamePlayStateManager.HUD.AddCollectorMessage(numScorePickups);
                    lastBonusMessageScorePickup = numScorePickups;
                    theGame.SoundManager.PlayCollectBonusSound();
                    theGame.SoundManager.IncCollectBonusPitch();

                    if (numScorePickups == (4 * SCORE_PICKUP_BONUS_EVERY))
                    {
                        theGame.SoundManager.PlayApplauseSound();
                        theGame.GamePlayStateManager.HUD.ShowPopOutAlien();
                    }
                }
            }
            else
            {
                theGame.SoundManager.ResetCollectBonusPitch();
                theGame.SoundManager.ResetScorePickupPitch();
                numScorePickups = 0;
                lastBonusMessageScorePickup = -1;
            }

            // remove from the road
            theGame.SoundManager.PlayScorePickupSound();
            theGame.SoundManager.IncScorePickupPitch();
            roadItems.RemoveRoadItemWithSprite(ti);

            // add the message
            theGame.GamePlayStateManager.HUD.AddScoreMessage(GetScoreForPickup(ti));
            scorePickupTimer = 0;
            return true;
        }

        private bool UpdateCollision(GameTime gameTime)
        {
            bool ret = false;
            float ms = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The flags are cleared every frame, so the boost smash check below always sees false
            // and the RemoveRoadItem branch runs on every boosted car hit.
            Array.Clear(arrCurrentCollisionIds, 0, arrCurrentCollisionIds.Length);

            crashEffect.Update(ms);
            listRoadItemInfoBuffer.Clear();

            int segmentNumber = GetSegmentNumberForWorldPosition((int)player.WorldPosition);
            float speed = Player.Speed;

            // scan further ahead at higher speeds for cars
            int numSegments;
            if (speed > 40)
            {
                numSegments = 22;
            }
            else if (speed > 24)
            {
                numSegments = 10;
            }
            else if (speed > 20)
            {
                numSegments = 8;
            }
            else if (speed > 10)
            {
                numSegments = 4;
            }
            else
            {
                numSegments = 2;
            }

            roadItems.GetRoadItemInfoForSegments(segmentNumber, numSegments, listRoadItemInfoBuffer);

            if (delayCrashSound > 0)
            {
                delayCrashSound -= ms;
            }

            Rectangle playerRect = player.GetCollisionRect();

            Rectangle playerRectBoost = playerRect;
            if (player.IsBoosting)
            {
                // While boosting, the rectangle is stretched 110 pixels above and below, so
                // boosting sweeps up pickups and cars from further away. Special pickups always
                // use the plain rectangle.
                playerRectBoost.Inflate(0, 110);
            }

            bool gotScorePickup = false;
            bool gotBoostPickup = false;

            // collect new set of rects
            foreach (RoadItems.RoadItemInfo ti in listRoadItemInfoBuffer)
            {

                // create a collision rectangle that is inflated for boost so that we can pass out more than
                // just crashes
                Rectangle rUse;
                if (ti.masterType == RoadItems.eMasterType.SPECIAL_PICKUP)
                {
                    rUse = playerRect;
                }
                else
                {
                    rUse = playerRectBoost;
                }

                int i = ti.id;
                if (arrRoadItemCollisionRects[i].Intersects(rUse))
                {
                    bool handled = false;
                    switch (ti.masterType)
                    {
                        case RoadItems.eMasterType.CAR:
                            handled = handleTrafficCollision(gameTime, speed, ti, i);
                            // ret reflects the last car hit this frame, and a crash cancels any
                            // near miss.
                            ret = handled;
                            if (ret)
                            {
                                isNearMiss = false;
                            }
                            break;
                        case RoadItems.eMasterType.SPECIAL_PICKUP:
                            handled = HandleSpecialPickupCollision(gameTime, ti, i,
                                arrRoadItemCollisionRects[i].X,
                                arrRoadItemCollisionRects[i].Y + 400);
                                break;
                        case RoadItems.eMasterType.BOOST_PICKUP:
                            handled = HandleBoostPickupCollision(gameTime, ti, i);
                            gotBoostPickup = handled;
                            break;
                        case RoadItems.eMasterType.SCORE_PICKUP:
                            handled = HandleScorePickupCollision(gameTime, ti, i);
                            gotScorePickup = handled;
                            break;
                    }


                    arrCurrentCollisionIds[i] = handled;                    
                }
            }

            // The combo timer only runs on frames without a pickup. Letting it exceed 1.6 s
            // without collecting breaks the combo.
            if (!gotScorePickup)
            {
                scorePickupTimer += ms;
                if (scorePickupTimer > SCORE_PICKUP_MIN_TIME &&
                        numScorePickups > 0)
                {
                    numScorePickups = 0;
                    lastBonusMessageScorePickup = -1;
                    theGame.SoundManager.ResetCollectBonusPitch();
                    theGame.SoundManager.ResetScorePickupPitch();
                }
            }

            if (!gotBoostPickup)
            {
                boostPickupTimer += ms;
                if (boostPickupTimer > BOOST_PICKUP_MIN_TIME &&
                        numBoostPickups > 0)
                {
                    numBoostPickups = 0;
                    lastBonusMessageBoostPickup = -1;
                    theGame.SoundManager.ResetBoostCollectBonusPitch();
                    theGame.SoundManager.ResetBoostPickupPitch();
                }
            }

            // check just for cars that we are near the miss which gives a bonus point in the
            // GamePlayStateManager (shared with the menu state)
            if (!ret && speed > 20 )
            {
                int newSegmentNumber = segmentNumber + numSegments;

                // This call reuses the buffer. It is assumed to clear or refill the buffer rather
                // than append.
                roadItems.GetRoadItemInfoForSegments(newSegmentNumber, numSegments * 2, listRoadItemInfoBuffer);

                foreach (RoadItems.RoadItemInfo ti in listRoadItemInfoBuffer)
                {
                    int i = ti.id;
                    if (arrRoadItemCollisionRects[i].Intersects(playerRect) &&
                        ti.masterType == RoadItems.eMasterType.CAR)
                    {
                        isNearMiss = true;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Probably needs an animation added, trail and lower shadow done.
        /// </summary>
        /// <param name="gameTime"></param>
        private void UpdateBoosting(GameTime gameTime)
        {
            float ms = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (player.IsBoosting)
            {
                Rectangle playerRect = player.GetCollisionRect();
                Vector2 pos = new Vector2(playerRect.X + (playerRect.Width / 2),
                    playerRect.Y + (playerRect.Height / 2));
                boostEffect.Trigger(pos);
            }

            boostEffect.Update(ms);       
        }

        private void UpdateRoadObjectAnimators(GameTime gameTime, float delta)
        {
            roAnimatorFlags.Update(gameTime, delta);
        }

        private void UpdateLevelAndSceneryChangeCheck(GameTime gameTime)
        {
            int segmentNumber = GetSegmentNumberForWorldPosition((int)player.WorldPosition);

            // Checkpoints fall every 7500 segments, offset by the player's two-segment lag. For
            // example, the first is at segment 7498.
            if (segmentNumber >= nextCheckpointSegment)
            {
                nextCheckpointSegment += NUM_SEGMENTS_PER_SECTION;

                // numbers like 25 for size make it a little exciting so that the traffic can
                // take over, but won't make it so difficult as to be unplayable. 50 is too much
                int r = Game1.rnd.Next(NUM_PLAYER_WIND_BACK_POSITIONS);
                roadGenerator.IsForceStraight = r <= CHANCE_STRAIGHT_ROAD;

                if (theGame.GamePlayStateManager.currentState != GamePlayStateManager.GameState.InMenu)
                {
                    theGame.SoundManager.PlayCheckpointSound();
                }

                // Reaching a checkpoint with under a second left earns the star burst and
                // applause.
                if (theGame.GamePlayStateManager.RemainingTimeSecs < 1)
                {
                    CreateStarBurstParticles();
                    theGame.GamePlayStateManager.HUD.ShowPopOutAlien();
                    theGame.SoundManager.PlayApplauseSound();
                }

                theGame.GamePlayStateManager.IncLevel();
                roadItems.HandleNewLevel();
                theGame.GamePlayStateManager.HUD.LevelProgressBar.StartScaling();
                theGame.GamePlayStateManager.UpdateCheckpointTime();
                theGame.GamePlayStateManager.HUD.AddCheckpointMessage(new Vector2(-1000, 90));

                // reward
                if (theGame.GamePlayStateManager.currentState != GamePlayStateManager.GameState.InMenu &&
                    theGame.GamePlayStateManager.NumCrashesPerStage == 0)
                {
                    theGame.SoundManager.PlayCleanStageSound();
                    theGame.GamePlayStateManager.HUD.AddCleanStageMessage(new Vector2(1380, 150));                    
                }

                theGame.GamePlayStateManager.NumCrashesPerStage = 0;    

                theGame.ChangeSnowLevel();
            }

            // Road objects start changing ahead of the scenery change by the object buffer size,
            // so new objects are already generated when the scenery switches.
            if (segmentNumber >= nextRoadObjectsChangeSegment)
            {
                nextRoadObjectsChangeSegment += NUM_SCENERY_CHANGE_SEGMENTS;
                roadScenery.StartRoadObjectsChange();
            }

            // change the direction of the play for entering the next part of the game

            if (segmentNumber >= nextSceneryChangeSegment)
            {
                // In the trial version, reaching the third scenery ends the game with a purchase
                // prompt.
                if (Guide.IsTrialMode && roadScenery.nextSceneryIndex == 2)
                {
                    string mess = 
                        "Ooooer!  Please purchase the full game\nfor 80MSP to enjoy the remaining levels!\nThanks, SOLLAZO!";

                    GameStateManagement.NewMessageBoxScreen nmbs = new GameStateManagement.NewMessageBoxScreen(mess, 8);
                    theGame.GamePlayStateManager.currentState = GamePlayStateManager.GameState.GameOverStart;
                    theGame.screenManager.AddScreen(nmbs, null);
                }

                nextSceneryChangeSegment += NUM_SCENERY_CHANGE_SEGMENTS;
                roadScenery.StartSceneryChange();
                theGame.ChangeSnowLevel();
                theGame.GamePlayStateManager.HUD.LevelProgressBar.SetLogicalValue(0);

                // give a bit of time for the secs to run out before you complete the game
                if (theGame.GamePlayStateManager.currentState != GamePlayStateManager.GameState.InMenu)
                {
                    theGame.SoundManager.PlayApplauseSound();
                    theGame.GamePlayStateManager.HUD.ShowPopOutAlien();
                    theGame.SoundManager.StopGameplayMusicAsAuthored();
                    theGame.SoundManager.StartGameplayMusicForScenery(roadScenery.CurrentMusicSceneryType);
                    (roadGenerator as RoadGeneratorDynamic).SetMinFactor((int)roadScenery.CurrentMusicSceneryType);
                }
            }

            // Road severity rises on the same 7500-segment period as checkpoints, but earlier by
            // the object buffer size.
            if (segmentNumber >= nextRoadLevelSeveritySegment)
            {
                nextRoadLevelSeveritySegment += NUM_SEGMENTS_PER_SECTION;
                theGame.GamePlayStateManager.IncLevelRoad();
            }
        }

        public bool  IsCleanPass(float startWorldYPos, float endWorldYpos, out int id,
            out int numCarsPassed, List<RoadItems.RoadItemInfo> listCarsPassed)
        {

            return roadItems.IsCleanPass(startWorldYPos, endWorldYpos, out id, out numCarsPassed, listCarsPassed);
        }
       
        public virtual void Update(GameTime gameTime)
        {
            // allow a full draw while going slowly where we need to be more careful
            if (player.speed >= 30)
            {
                currentStep = 2;
            }
            else
            {
                currentStep = 1;
            }

            float ms = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // roads are curving is i have 3 elements, preceding, current and next
            UpdateRoad(gameTime);

            // but we do need the current setup for proper rendering of stage and endgame
            // scoring
            UpdateLevelAndSceneryChangeCheck(gameTime);

            roadScenery.Update(gameTime, lastDelta, limit);
            roadItems.Update(gameTime, lastDelta, limit);

            // Collision uses the item rectangles stored during the previous Draw, so it lags the
            // screen by one frame.
            isTrafficCollision = UpdateCollision(gameTime);
            // so rather than changing the position of the road away from the 
            // player, the game world should work in positive numbers not changing
            // negativity and then the way it may have been intended to work will start to
            // make more sense!
            player.Update(gameTime, lastDelta, limit, baseOffset);

            // very simple bonus messages for race message stay behind.
            if (!theGame.GamePlayStateManager.IsCleanPassBonusActive &&
                theGame.GamePlayStateManager.NumCleanPasses > 1 && theGame.GamePlayStateManager.NumCleanPasses % 50 == 0)
            {
                roadItems.AddCleanPassBonusPickups(player.WorldPosition);

                CreateStarBurstParticles();
                theGame.GamePlayStateManager.HUD.AddCleanPassBonusMessage(theGame.GamePlayStateManager.NumCleanPasses);
                theGame.SoundManager.PlayApplauseSound();
                theGame.SoundManager.PlayCleanPassBonusSound();
                theGame.GamePlayStateManager.IsCleanPassBonusActive = true;
            }
            else if (theGame.GamePlayStateManager.NumCleanPasses % numberOfSegmentPerColor != 0)
            {
                theGame.GamePlayStateManager.IsCleanPassBonusActive = false;
            }

            UpdateBoosting(gameTime);

            // 0.05f was the speed
            UpdateRoadObjectAnimators(gameTime, ms);

            starsEffect.Update(ms);
            smokeEffect1.Update(ms);
            smokeEffect2.Update(ms);            

            starBurstEffect.Update(ms);
        }

    }
}

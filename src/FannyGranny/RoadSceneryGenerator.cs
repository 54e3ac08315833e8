/*
 * Picks, fades and draws the roadside scenery for five scenery types, and fills the road's
 * segments with roadside objects. Per-type textures, sprite-sheet offsets and colours sit in
 * parallel lists indexed 0 to 4 in enum order. They are read through currentSceneryIndex and
 * nextSceneryIndex, which a timed cross-fade advances. Road-object types advance on a separate
 * counter that decides which collections the patterns draw from. The constructor needs initScenery
 * before InitCurrentRoadObjectCollections, and both before the first GenerateNextPattern.
 * LoadContent must run before any colour property or Draw, and Initialize before UpdateHorizon,
 * since h comes from it.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BelnoTor;
using ProjectMercury;
using ResourcePool;
#endregion

namespace FannyGranny
{
    /// <summary>
    /// Subclasses can override IsFixedSize, GetRoadObjects, GenerateRoadObjects,
    /// GenerateNextRoadObjects, Initialize, LoadContent, Update and Draw; this base keeps one
    /// object list per world segment in a fixed array.
    /// </summary>
    public class RoadSceneryGenerator
    {
        /// <summary>
        /// Values 0 to 4 are cast to and from list indexes, so their order must match the order in
        /// which LoadContent adds entries, and their count must match NUM_SCENERY_TYPES.
        /// </summary>
        public enum eSceneryTypes
        {
            grassy,
            desert,
            winter,
            beach,
            spooky
        }

        /// <summary>
        /// Which of the four roadside slots a collection is being chosen for; only the beach and
        /// spooky selectors vary their choice by it.
        /// </summary>
        private enum eObjectPosition
        {
            innerLeft,
            outerLeft,
            innerRight,
            outerRight
        }

        // constants
        private const int NUM_SCENERY_TYPES = 5;
        /// <summary>
        /// Capacity that the pool's lambda assigns to each list of road objects it handles.
        /// </summary>
        protected const int poolListRoadObjectsCapacity = 40;
        /// <summary>
        /// Length of a scenery cross-fade in seconds, because Update feeds the fade
        /// ElapsedGameTime.TotalSeconds; at 60 updates a second it lasts about 60 frames plus the
        /// one call that ends it.
        /// </summary>
        private const float TRANSITION_TIME = 1f;
        private const float MAGIC_NUMBER = 0f;
        /// <summary>
        /// Scales the player-to-camera height difference into a vertical shift of the background
        /// strips in UpdateHorizon.
        /// </summary>
        private const float HORIZON_FACTOR = 0.09f;
        /// <summary>
        /// The far strip scrolls at a quarter of the road position and, with
        /// FOREGROUND_SCROLL_FACTOR, the near strip at half, so the near one moves twice as fast
        /// across the screen.
        /// </summary>
        private const float BACKGROUND_SCROLL_FACTOR = 0.25f;
        private const float FOREGROUND_SCROLL_FACTOR = 0.5f;
        protected const float OFFSET_ROCK = -0.55f;
        protected const float OFFSET_TREE = 0.6f;
        protected const float OFFSET_BOULDERS = 0.8f;
        protected const float RND_OFFSET_TREE = 4f;
        /// <summary>
        /// Upper bound for Game1.rnd.Next in Rand and in the winter selector, giving results 0 to
        /// 9.
        /// </summary>
        private const int MAX_RAND = 10;


        /// <summary>
        /// Pools for reused lists, road objects and sprites; every road object collection is built
        /// over the same poolRoadObjects.
        /// </summary>
        protected Pool<List<RoadObject>> poolListRoadObjects;
        protected Pool<RoadObject> poolRoadObjects;
        protected Pool<AutomatedSprite> poolSprites;

        /// <summary>
        /// One pattern per roadside slot; GenerateNextPattern tells them apart by reference, so
        /// each must be a distinct instance held in these fields.
        /// </summary>
        protected RoadObjectPattern patternLeftRoadInner;
        protected RoadObjectPattern patternRightRoadInner;
        protected RoadObjectPattern patternLeftRoadOuter;
        protected RoadObjectPattern patternRightRoadOuter;
        protected RoadObjectPattern patternRightSigns;
        protected RoadObjectPattern patternLeftFlags;
        protected RoadObjectPattern patternRightFlags;


        /// <summary>
        /// Twice depthOfField, truncated before doubling; see the constructor.
        /// </summary>
        protected int sizeRoadObjectBuffer;
        /// <summary>
        /// True from StartSceneryChange until the fade reaches its end; drawing, colour blending
        /// and IsSnowSceneryType branch on it.
        /// </summary>
        public bool isTransitioning;
        /// <summary>
        /// Seconds elapsed in the current fade, and its progress used as the draw alpha of the
        /// incoming type.
        /// </summary>
        private float currentTransitionTime;
        private float currentTransitionAlpha;
        /// <summary>
        /// Scenery type and index are kept equal (the index is the enum cast to int) by initScenery
        /// and IncrementSceneryTypes; the road-object type pair advances on its own.
        /// </summary>
        private eSceneryTypes currentSceneryType;
        private eSceneryTypes nextSceneryType = eSceneryTypes.desert;
        private eSceneryTypes currentRoadObjectType;
        private eSceneryTypes nextRoadObjectType = eSceneryTypes.desert;
        public int currentSceneryIndex;
        public int nextSceneryIndex = 1;
        /// <summary>
        /// Screen y of the horizon, derived in UpdateHorizon as the near strip's y plus its height;
        /// the setter lets callers overwrite it until the next UpdateHorizon.
        /// </summary>
        private float horizonY;
        private bool isDesert = true;
        /// <summary>
        /// Vertical positions of the near and far background strips, set only by UpdateHorizon and
        /// zero before its first call.
        /// </summary>
        private float backgroundYFront;
        private float backgroundYBack;
        private Game1 theGame;
        protected Road theRoad;

        /// <summary>
        /// Render target size; the sky fill covers it and the ground fill runs to its bottom.
        /// </summary>
        private int renderWidth;

        private int renderHeight;

        // Sprites, Textures and Colours
        private List<Texture2D> listTextureBackgroundBack; // back uses the sky as background
        /// <summary>
        /// Near-layer textures; LoadContent loads the same sheet as the back list for each type,
        /// and the y offsets pick a different strip of it.
        /// </summary>
        private List<Texture2D> listTextureBackgroundFront;
        /// <summary>
        /// Source-rectangle x and y offsets into each sheet for the far (bg) and near (fg) strips,
        /// one entry per scenery index.
        /// </summary>
        private List<int> list_ox_bg;
        private List<int> list_oy_bg;
        private List<int> list_ox_fg;
        private List<int> list_oy_fg;
        /// <summary>
        /// Per type, whether the ground fill starts at the far strip's bottom alone instead of the
        /// higher of both strips' bottoms; only beach is true.
        /// </summary>
        private List<bool> listAnchorToBackground;
        /// <summary>
        /// Flat fill colours: the sky behind everything and the ground below the horizon strips.
        /// </summary>
        private List<Color> listColourSky;
        private List<Color> listColourBackground;
        /// <summary>
        /// Public road and verge colour tables; the Current and Next properties read them by
        /// scenery index.
        /// </summary>
        public List<Color> listColourLightGrass;
        public List<Color> listColourDarkGrass;
        public List<Color> listColourBorder1;
        public List<Color> listColourBorder2;
        public List<Color> listColourLane;
        public List<Color> listColourLightRoad;
        public List<Color> listColourDarkRoad;

        /// <summary>
        /// Nullable because only beach has a water colour; the other four entries are null.
        /// </summary>
        public List<Color?> listColourWater;


        // sprite position and size
        private float ox;

        private float oy;
        /// <summary>
        /// Size of one background strip in sheet pixels, 1280 by 360 after Initialize; used as the
        /// source rectangle size, the scroll wrap width and the strip height for the horizon.
        /// </summary>
        public float w;
        public float h;

        // road and terrain generation
        private float numZones;

        /// <summary>
        /// Segments per zone; GenerateRoadObjects fills numZones times zoneSize segments.
        /// </summary>
        protected float zoneSize;

        /// <summary>
        /// World distance between segments; a segment's world y is its index times this.
        /// </summary>
        protected int roadSegmentSize;
        /// <summary>
        /// The constructor doubles this into sizeRoadObjectBuffer.
        /// </summary>
        protected float depthOfField;
        /// <summary>
        /// Length of roadObjectsFixedSize when IsFixedSize is true.
        /// </summary>
        protected float numTotalSegments;

        /// <summary>
        /// One object list per world segment, filled once by GenerateRoadObjects and read by
        /// GetRoadObjects.
        /// </summary>
        private List<RoadObject>[] roadObjectsFixedSize;

        // collections to keep track of the different types of scenery that are drawn
        // these are slight alterations of the same type of road object for each 4 quadrants of scenery that can occur
        protected RoadObjectCollection roadObjectCollectionDesertSigns;

        /// <summary>
        /// Concrete collections, one instance each, returned by the per-type selectors.
        /// </summary>
        protected RoadObjectCollection roadObjectCollectionDesertRoadCacti1;
        protected RoadObjectCollection roadObjectCollectionDesertRoadCacti2;
        protected RoadObjectCollection roadObjectCollectionDesertRoadCacti3;
        protected RoadObjectCollection roadObjectCollectionDesertRoadCacti4;
        protected RoadObjectCollection roadObjectCollectionDesertRoadBoulders;
        protected RoadObjectCollection roadObjectCollectionDesertRoadRocks1;
        protected RoadObjectCollection roadObjectCollectionDesertRoadRocks2;
        protected RoadObjectCollection roadObjectCollectionDesertRoadSkulls1;

        protected RoadObjectCollection roadObjectCollectionGrassyRoadTrees1;
        protected RoadObjectCollection roadObjectCollectionGrassyRoadTrees2;
        protected RoadObjectCollection roadObjectCollectionGrassyRoadFlowerPink;
        protected RoadObjectCollection roadObjectCollectionGrassyForsythia;

        protected RoadObjectCollection roadObjectCollectionWinterRoadTrees;
        protected RoadObjectCollection roadObjectCollectionWinterSnowman;

        protected RoadObjectCollection roadObjectCollectionBeachRoadTrees1;
        protected RoadObjectCollection roadObjectCollectionBeachRoadTrees2;
        protected RoadObjectCollection roadObjectCollectionBeachRoadSea;
        protected RoadObjectCollection roadObjectCollectionBeachRoadLounger;

        protected RoadObjectCollection roadObjectCollectionSpookyRoadTrees1;
        protected RoadObjectCollection roadObjectCollectionSpookyRoadTrees2;
        protected RoadObjectCollection roadObjectCollectionSpookyRoadFence;
        protected RoadObjectCollection roadObjectCollectionSpookyRoadGravestone;
        protected RoadObjectCollection roadObjectCollectionSpookyRoadLamps;
        protected RoadObjectCollection roadObjectCollectionSpookyRoadHouse;
        protected RoadObjectCollection roadObjectCollectionSpookyRoadPumpkins;

        // current collections
        protected RoadObjectCollection roadObjectCollectionCurrentLeftRoadInner;
        /// <summary>
        /// Collections in use for each slot; GenerateNextPattern replaces the road slots when their
        /// pattern ends, while signs and flags stay tied to one collection each.
        /// </summary>
        protected RoadObjectCollection roadObjectCollectionCurrentRightRoadInner;
        protected RoadObjectCollection roadObjectCollectionCurrentLeftRoadOuter;
        protected RoadObjectCollection roadObjectCollectionCurrentRightRoadOuter;
        protected RoadObjectCollection roadObjectCollectionCurrentSigns;
        protected RoadObjectCollection roadObjectCollectionCurrentLeftFlags;
        protected RoadObjectCollection roadObjectCollectionLeftFlags;
        protected RoadObjectCollection roadObjectCollectionCurrentRightFlags;
        protected RoadObjectCollection roadObjectCollectionRightFlags;


        /// <summary>
        /// Interval and segment count read from the left inner collection each time its pattern is
        /// regenerated; collections reporting fixed segments and intervals reuse these for the
        /// other slots.
        /// </summary>
        private int currentInterval;
        private int currentNumSegments;
        /// <summary>
        /// Set when the winter selector returns the snowman, which makes its next call return
        /// trees, so snowmen never come twice in a row.
        /// </summary>
        private bool lastWasSnowman;
        /// <summary>
        /// Horizon limits: the minimum is fixed at -20 and the maximum is the viewport height plus
        /// horizonBuffer, both set in Initialize.
        /// </summary>
        private float minHorizonY;
        private float maxHorizonY;

        /// <summary>
        /// With isRandom a start type 0 to 4 is rolled and next is the following type, wrapping: a
        /// roll of 4 (spooky) gives next 0 (grassy). Otherwise the start is fixed at grassy, then
        /// desert. Scenery and road-object types start equal either way. Must run before
        /// InitCurrentRoadObjectCollections, which reads currentRoadObjectType.
        /// </summary>
        private void initScenery(bool isRandom)
        {
            if (isRandom)
            {
                int numSceneryTypes = NUM_SCENERY_TYPES;
                this.currentSceneryIndex = Game1.rnd.Next(numSceneryTypes);
                this.currentSceneryType = (eSceneryTypes)this.currentSceneryIndex;
                this.currentRoadObjectType = (eSceneryTypes)this.currentSceneryIndex;
                this.nextSceneryIndex = GetNextSceneryIndex(this.currentSceneryIndex);
                this.nextSceneryType = (eSceneryTypes)this.nextSceneryIndex;
                this.nextRoadObjectType = (eSceneryTypes)this.nextSceneryIndex;
            }
            else
            {
                this.currentSceneryType = eSceneryTypes.grassy;
                this.nextSceneryType = eSceneryTypes.desert;
                this.currentRoadObjectType = eSceneryTypes.grassy;
                this.nextRoadObjectType = eSceneryTypes.desert;
                this.currentSceneryIndex = 0;
                this.nextSceneryIndex = 1;
            }
        }
        /// <summary>
        /// Fade progress since StartSceneryChange; 0 when not fading, and because the lerp is not
        /// clamped it can briefly exceed 1 on the last fade step.
        /// </summary>
        public float CurrentTransitionAlpha
        {
            get { return currentTransitionAlpha; }
        }
        /// <summary>
        /// Colour getters index the lists that LoadContent fills, so calling them before
        /// LoadContent throws because the lists are still empty.
        /// </summary>
        public Color? ColourWaterCurrent
        {
            get { return listColourWater[currentSceneryIndex]; }
        }
        /// <summary>
        /// Next-type getters give the colour being faded toward; when no fade is running it is the
        /// type after the current one.
        /// </summary>
        public Color? ColourWaterNext
        {
            get { return listColourWater[nextSceneryIndex]; }
        }
        public Color ColourLightGrassCurrent
        {
            get { return listColourLightGrass[currentSceneryIndex]; }
        }
        public Color ColourLightGrassNext
        {
            get { return listColourLightGrass[nextSceneryIndex]; }
        }
        public Color ColourDarkGrassCurrent
        {
            get { return listColourDarkGrass[currentSceneryIndex]; }
        }
        public Color ColourDarkGrassNext
        {
            get { return listColourDarkGrass[nextSceneryIndex]; }
        }
        public Color ColourBorder1Current
        {
            get { return listColourBorder1[currentSceneryIndex]; }
        }
        public Color ColourBorder1Next
        {
            get { return listColourBorder1[nextSceneryIndex]; }
        }
        public Color ColourBorder2Current
        {
            get { return listColourBorder2[currentSceneryIndex]; }
        }
        public Color ColourBorder2Next
        {
            get { return listColourBorder2[nextSceneryIndex]; }
        }
        public Color ColourLaneCurrent
        {
            get { return listColourLane[currentSceneryIndex]; }
        }
        public Color ColourLaneNext
        {
            get { return listColourLane[nextSceneryIndex]; }
        }
        public Color ColourLightRoadCurrent
        {
            get { return listColourLightRoad[currentSceneryIndex]; }
        }
        public Color ColourLightRoadNext
        {
            get { return listColourLightRoad[nextSceneryIndex]; }
        }
        public Color ColourDarkRoadCurrent
        {
            get { return listColourDarkRoad[currentSceneryIndex]; }
        }
        public Color ColourDarkRoadNext
        {
            get { return listColourDarkRoad[nextSceneryIndex]; }
        }


        public float HorizonY
        {
            get { return horizonY; }
            set { horizonY = value; }
        }

        public int SizeRoadObjectBuffer
        {
            get { return sizeRoadObjectBuffer; }
        }


        /// <summary>
        /// Order matters: initScenery sets the road-object type, InitCurrentRoadObjectCollections
        /// builds the collections the selectors return, and only then are patterns generated, left
        /// inner first so currentInterval and currentNumSegments are set for the other slots.
        /// </summary>
        public RoadSceneryGenerator(Game1 theGame, Road theRoad, float numZones, float zoneSize, int roadSegmentSize,
                                    float depthOfField, float numTotalSegments, bool isGameActive)
        {
            this.theGame = theGame;
            this.theRoad = theRoad;

            this.numZones = numZones;
            this.zoneSize = zoneSize;
            this.roadSegmentSize = roadSegmentSize;
            this.depthOfField = depthOfField;
            this.numTotalSegments = numTotalSegments;

            // The cast applies to depthOfField before doubling: 150.7 becomes 150, giving 300.
            this.sizeRoadObjectBuffer = (int)this.depthOfField*2;
            // A game not yet active starts on a random scenery; an active one starts at grassy.
            initScenery(!isGameActive);

            int listSize = 5; // one image per scenery type (grassy, desert, winter, beach, spooky)
            listTextureBackgroundBack = new List<Texture2D>(listSize);
            listTextureBackgroundFront = new List<Texture2D>(listSize);
            listAnchorToBackground = new List<bool>(listSize);
            list_ox_bg = new List<int>(listSize);
            list_oy_bg = new List<int>(listSize);
            list_ox_fg = new List<int>(listSize);
            list_oy_fg = new List<int>(listSize);
            listColourSky = new List<Color>(listSize);
            listColourBackground = new List<Color>(listSize);

            listColourLightGrass = new List<Color>(listSize);
            listColourDarkGrass = new List<Color>(listSize);

            listColourBorder1 = new List<Color>(listSize);
            listColourBorder2 = new List<Color>(listSize);

            listColourLane = new List<Color>(listSize);

            listColourLightRoad = new List<Color>(listSize);
            listColourDarkRoad = new List<Color>(listSize);

            listColourWater = new List<Color?>(listSize);

            // The lambda sets each pooled list's Capacity to 40.
            poolListRoadObjects = new Pool<List<RoadObject>>(
                l => l.Capacity = poolListRoadObjectsCapacity, PoolConstants.roadObjectsListCapacity, true);

            poolRoadObjects = new Pool<RoadObject>(null, PoolConstants.roadObjectsCapacity, true);
            poolSprites = new Pool<AutomatedSprite>(null, 4000, true);

            // Allocated only when IsFixedSize is true; GetRoadObjects and GenerateRoadObjects
            // index it, so a subclass returning false has to override both.
            if (IsFixedSize())
            {
                roadObjectsFixedSize = new List<RoadObject>[(int)this.numTotalSegments];
            }
            InitCurrentRoadObjectCollections();
            // GenerateNextPattern matches patterns by reference; while the later pattern fields
            // are still null those comparisons are false, so each call here still reaches its own
            // branch.
            patternLeftRoadInner = new RoadObjectPattern();
            GenerateNextPattern(patternLeftRoadInner);
            patternRightRoadInner = new RoadObjectPattern();
            GenerateNextPattern(patternRightRoadInner);

            patternLeftRoadOuter = new RoadObjectPattern();
            GenerateNextPattern(patternLeftRoadOuter);
            patternRightRoadOuter = new RoadObjectPattern();
            GenerateNextPattern(patternRightRoadOuter);

            // Signs and flags use equal repeating patterns, with the second argument 500 for signs
            // and 7500 for flags.
            patternRightSigns = new RoadObjectPattern();
            GenerateNextPattern(patternRightSigns);

            patternLeftFlags = new RoadObjectPattern();
            GenerateNextPattern(patternLeftFlags);

            patternRightFlags = new RoadObjectPattern();
            GenerateNextPattern(patternRightFlags);
        }

        /// <summary>
        /// During a fade this reports the type being faded toward, so winter effects start as soon
        /// as a fade into winter begins and end as soon as a fade out of it starts.
        /// </summary>
        public bool IsSnowSceneryType()
        {
            if (isTransitioning)
            {
                return nextSceneryType == eSceneryTypes.winter;
            }
            else
            {
                return currentSceneryType == eSceneryTypes.winter;
            }
        }

        /// <summary>
        /// Same rule as IsSnowSceneryType: the incoming type during a fade, otherwise the current
        /// one.
        /// </summary>
        public eSceneryTypes CurrentMusicSceneryType
        {
            get
            {
                if (isTransitioning)
                {
                    return nextSceneryType;
                }
                else
                {
                    return currentSceneryType;
                }
            }
        }

        /// <summary>
        /// Always true here; it decides at construction whether the per-segment array is allocated.
        /// </summary>
        public virtual bool IsFixedSize()
        {
            return true;
        }

        /// <summary>
        /// Wraps at NUM_SCENERY_TYPES: 3 gives 4, 4 gives 0.
        /// </summary>
        private int GetNextSceneryIndex(int i)
        {
            int numSceneryTypes = NUM_SCENERY_TYPES;
            int nextIndex = i + 1;
            if (nextIndex >= numSceneryTypes)
            {
                nextIndex = 0;
            }
            return nextIndex;
        }

        /// <summary>
        /// Advances from currentSceneryType rather than from the index and sets both pairs: spooky
        /// (4) becomes grassy (0), with next desert (1).
        /// </summary>
        private void IncrementSceneryTypes()
        {
            currentSceneryIndex = GetNextSceneryIndex((int)currentSceneryType);
            currentSceneryType = (eSceneryTypes)currentSceneryIndex;
            nextSceneryIndex = GetNextSceneryIndex((int)currentSceneryType);
            nextSceneryType = (eSceneryTypes)nextSceneryIndex;
        }

        /// <summary>
        /// Same wrap as GetNextSceneryIndex, applied to the road-object pair: beach (3) becomes
        /// spooky (4), with next grassy (0). Only the selectors read currentRoadObjectType, so
        /// existing patterns keep their collections until each one ends.
        /// </summary>
        private void IncrementRoadObjectTypes()
        {
            int numSceneryTypes = NUM_SCENERY_TYPES;
            int integerValue = (int)currentRoadObjectType + 1;
            if (integerValue >= numSceneryTypes)
            {
                integerValue = 0;
            }
            currentRoadObjectType = (eSceneryTypes)integerValue;
            integerValue = integerValue + 1;
            if (integerValue >= numSceneryTypes)
            {
                integerValue = 0;
            }
            nextRoadObjectType = (eSceneryTypes)integerValue;
        }

        /// <summary>
        /// Takes effect at once, unlike StartSceneryChange, whose index change only happens when
        /// the fade completes.
        /// </summary>
        public void StartRoadObjectsChange()
        {
            this.IncrementRoadObjectTypes();
        }

        /// <summary>
        /// Begins a fade from alpha 0; the scenery indexes advance only when
        /// UpdateSceneryTransition finishes it.
        /// </summary>
        public void StartSceneryChange()
        {
            this.isTransitioning = true;
            this.currentTransitionTime = 0;
            this.currentTransitionAlpha = 0;
        }

        /// <summary>
        /// Resets alpha to 0 in the same step as advancing the indexes, so the incoming type, drawn
        /// at alpha near 1 on the previous frame, becomes the current type drawn fully.
        /// </summary>
        private void StopSceneryChange()
        {
            this.isTransitioning = false;
            this.currentTransitionTime = 0;
            this.currentTransitionAlpha = 0;
            this.IncrementSceneryTypes();
        }

        /// <summary>
        /// Progress is checked before adding delta, so the fade ends one call after time reaches
        /// TRANSITION_TIME. Lerp from 0 to 1 equals the progress and is not clamped: time 0.99 plus
        /// delta 0.02 gives alpha 1.01 for one frame. A zero delta leaves the fade where it is.
        /// </summary>
        private void UpdateSceneryTransition(float delta)
        {
            float relativeTransitionTime = currentTransitionTime / TRANSITION_TIME;
            if (relativeTransitionTime >= 1)
            {
                this.StopSceneryChange();
                return;
            }
            currentTransitionTime = currentTransitionTime + delta;
            relativeTransitionTime = currentTransitionTime/TRANSITION_TIME;
            currentTransitionAlpha = MathHelper.Lerp(0.0f, 1.0f, relativeTransitionTime);
        }

        /// <summary>
        /// A non-null dictator is returned as is; callers pass the left inner collection, so the
        /// right inner and outer slots copy it. Only the left inner pick is random, 1 in 4 for
        /// each; position is not used, and Next(4) never reaches the default case.
        /// </summary>
        private RoadObjectCollection GetNextGrassyRoadObjectCollection(RoadObjectCollection dictator,
                                                                       eObjectPosition position)
        {
            if (dictator == null)
            {
                int type = Game1.rnd.Next(4);
                switch (type)
                {
                    case 0:
                        return roadObjectCollectionGrassyRoadTrees1;
                    case 1:
                        return roadObjectCollectionGrassyRoadFlowerPink;
                    case 2:
                        return roadObjectCollectionGrassyForsythia;
                    case 3:
                        return roadObjectCollectionGrassyRoadTrees2;
                    default:
                        return roadObjectCollectionGrassyRoadTrees1;
                }
            }
            else
            {
                return dictator;
            }
        }

        /// <summary>
        /// Two rolls: first the rock group or the cactus group at even odds, then one of four
        /// within the group, so each of the eight collections has a 1 in 8 chance; a non-null
        /// dictator is returned unchanged.
        /// </summary>
        private RoadObjectCollection GetNextDesertRoadObjectCollection(RoadObjectCollection dictator,
                                                                       eObjectPosition position)
        {
            if (dictator == null)
            {
                int type = Game1.rnd.Next(2);
                int multiType = 0;
                switch (type)
                {
                    case 0:
                        multiType = Game1.rnd.Next(4);
                        switch (multiType)
                        {
                            case 0:
                                return roadObjectCollectionDesertRoadBoulders;
                            case 1:
                                return roadObjectCollectionDesertRoadRocks1;
                            case 2:
                                return roadObjectCollectionDesertRoadRocks2;
                            case 3:
                                return roadObjectCollectionDesertRoadSkulls1;
                            default:
                                return roadObjectCollectionDesertRoadBoulders;
                        }
                    case 1:
                        multiType = Game1.rnd.Next(4);
                        switch (multiType)
                        {
                            case 0:
                                return roadObjectCollectionDesertRoadCacti1;
                            case 1:
                                return roadObjectCollectionDesertRoadCacti2;
                            case 2:
                                return roadObjectCollectionDesertRoadCacti3;
                            case 3:
                                return roadObjectCollectionDesertRoadCacti4;
                            default:
                                return roadObjectCollectionDesertRoadCacti1;
                        }
                    default:
                        return roadObjectCollectionDesertRoadCacti1;
                }
            }
            else
            {
                return dictator;
            }
        }

        /// <summary>
        /// Next(10) below 6 gives trees and 6 to 9 the snowman, so with lastWasSnowman false the
        /// snowman has a 4 in 10 chance; right after a snowman the result is always trees.
        /// lastWasSnowman changes only when dictator is null.
        /// </summary>
        private RoadObjectCollection GetNextWinterRoadObjectCollection(RoadObjectCollection dictator,
                                                                       eObjectPosition position)
        {
            if (dictator == null)
            {
                int randomResult = Game1.rnd.Next(MAX_RAND);
                if (lastWasSnowman || randomResult < (MAX_RAND - 4))
                {
                    lastWasSnowman = false;
                    return roadObjectCollectionWinterRoadTrees;
                }
                else
                {
                    lastWasSnowman = true;
                    return roadObjectCollectionWinterSnowman;
                }
            }
            else
            {
                return dictator;
            }
        }

        /// <summary>
        /// Ignores dictator and picks by slot: trees on both inner sides, the sea on the outer
        /// left, and on the outer right trees, lounger or second trees at 1 in 3 each.
        /// </summary>
        private RoadObjectCollection GetNextBeachRoadObjectCollection(RoadObjectCollection dictator,
                                                                      eObjectPosition position)
        {
            switch (position)
            {
                case eObjectPosition.innerLeft:
                    return roadObjectCollectionBeachRoadTrees1;
                case eObjectPosition.outerLeft:
                    return roadObjectCollectionBeachRoadSea;
                case eObjectPosition.innerRight:
                    return roadObjectCollectionBeachRoadTrees1;
                case eObjectPosition.outerRight:
                    int type = Game1.rnd.Next(3);
                    switch (type)
                    {
                        case 0:
                            return roadObjectCollectionBeachRoadTrees1;
                        case 1:
                            return roadObjectCollectionBeachRoadLounger;
                        case 2:
                            return roadObjectCollectionBeachRoadTrees2;
                    }
                    break;
            }
            return roadObjectCollectionBeachRoadTrees1;
        }

        /// <summary>
        /// Ignores dictator and reads roadObjectCollectionCurrentLeftRoadInner directly, so the
        /// left inner collection must be chosen before the other slots. Inner left is a 1 in 3
        /// choice of two tree kinds or lamps; outer left and inner right follow from that choice;
        /// outer right copies the current left outer field, so left outer must be picked first.
        /// </summary>
        private RoadObjectCollection GetNextSpookyRoadObjectCollection(RoadObjectCollection dictator,
                                                                       eObjectPosition position)
        {
            switch (position)
            {
                case eObjectPosition.innerLeft:
                    int numType = Game1.rnd.Next(3);
                    switch (numType)
                    {
                        case 0:
                            return roadObjectCollectionSpookyRoadTrees1;
                        case 1:
                            return roadObjectCollectionSpookyRoadTrees2;
                        case 2:
                            return roadObjectCollectionSpookyRoadLamps;
                    }
                    break;
                case eObjectPosition.outerLeft:
                    // try to avoid overlapping trees
                    if (roadObjectCollectionCurrentLeftRoadInner == roadObjectCollectionSpookyRoadTrees2)
                    {
                        // Next(100) at or above 50 gives gravestones and below it pumpkins, an
                        // even split.
                        numType = Game1.rnd.Next(100);
                        if (numType >= 50)
                        {
                            return roadObjectCollectionSpookyRoadGravestone;
                        }
                        else
                        {
                            return roadObjectCollectionSpookyRoadPumpkins;
                        }
                    }
                    else if (roadObjectCollectionCurrentLeftRoadInner == roadObjectCollectionSpookyRoadTrees1)
                    {
                        return roadObjectCollectionSpookyRoadFence;
                    }
                    else
                    {
                        return roadObjectCollectionSpookyRoadHouse;
                    }
                case eObjectPosition.innerRight:
                    // try to avoid overlapping trees
                    if (roadObjectCollectionCurrentLeftRoadInner == roadObjectCollectionSpookyRoadTrees1)
                    {
                        return roadObjectCollectionSpookyRoadTrees1;
                    }
                    else if (roadObjectCollectionCurrentLeftRoadInner == roadObjectCollectionSpookyRoadTrees2)
                    {
                        return roadObjectCollectionSpookyRoadTrees2;
                    }
                    else
                    {
                        return roadObjectCollectionSpookyRoadLamps;
                    }
                case eObjectPosition.outerRight:
                    // Reads the field rather than making a new pick; in
                    // InitCurrentRoadObjectCollections left outer is assigned just before right
                    // outer.
                    return roadObjectCollectionCurrentLeftRoadOuter;
            }
            // Reached only through the break after the inner-left switch, which Next(3) never
            // triggers.
            return roadObjectCollectionSpookyRoadTrees1;
        }

        /// <summary>
        /// Dispatches on currentRoadObjectType, not the scenery type, so StartRoadObjectsChange
        /// alters new picks at once while the background may still show the previous type. Null is
        /// returned only for a value outside the enum.
        /// </summary>
        private RoadObjectCollection GetRandomRoadObjectCollection(RoadObjectCollection dictator,
                                                                   eObjectPosition position)
        {
            switch (currentRoadObjectType)
            {
                case eSceneryTypes.desert:
                    return GetNextDesertRoadObjectCollection(dictator, position);
                case eSceneryTypes.grassy:
                    return GetNextGrassyRoadObjectCollection(dictator, position);
                case eSceneryTypes.winter:
                    return GetNextWinterRoadObjectCollection(dictator, position);
                case eSceneryTypes.beach:
                    return GetNextBeachRoadObjectCollection(dictator, position);
                case eSceneryTypes.spooky:
                    return GetNextSpookyRoadObjectCollection(dictator, position);
            }
            return null;
        }

        /// <summary>
        /// Builds every concrete collection over the shared pool, then picks the four road slots,
        /// left inner first since the others take it as dictator. Signs and flags each get one
        /// fixed collection. Running it again replaces every collection instance.
        /// </summary>
        public void InitCurrentRoadObjectCollections()
        {
            roadObjectCollectionDesertRoadCacti1 = new RoadObjectCollectionDesertRoadCacti1(theGame, poolRoadObjects);
            roadObjectCollectionDesertRoadCacti2 = new RoadObjectCollectionDesertRoadCacti2(theGame, poolRoadObjects);
            roadObjectCollectionDesertRoadCacti3 = new RoadObjectCollectionDesertRoadCacti3(theGame, poolRoadObjects);
            roadObjectCollectionDesertRoadCacti4 = new RoadObjectCollectionDesertRoadCacti4(theGame, poolRoadObjects);
            roadObjectCollectionDesertRoadBoulders = new RoadObjectCollectionDesertRoadBoulders(theGame, poolRoadObjects);
            roadObjectCollectionDesertRoadRocks1 = new RoadObjectCollectionDesertRoadRocks1(theGame, poolRoadObjects);
            roadObjectCollectionDesertRoadRocks2 = new RoadObjectCollectionDesertRoadRocks2(theGame, poolRoadObjects);
            roadObjectCollectionDesertRoadSkulls1 = new RoadObjectCollectionDesertRoadSkulls1(theGame, poolRoadObjects);

            roadObjectCollectionGrassyRoadTrees1 = new RoadObjectCollectionGrassyRoadTrees1(theGame, poolRoadObjects);
            roadObjectCollectionGrassyRoadTrees2 = new RoadObjectCollectionGrassyRoadTrees2(theGame, poolRoadObjects);
            roadObjectCollectionGrassyRoadFlowerPink = new RoadObjectCollectionGrassyRoadFlowerPink(theGame, poolRoadObjects);
            roadObjectCollectionGrassyForsythia = new RoadObjectCollectionGrassyForsythia(theGame, poolRoadObjects);

            roadObjectCollectionWinterRoadTrees = new RoadObjectCollectionWinterRoadTrees(theGame, poolRoadObjects);
            roadObjectCollectionWinterSnowman = new RoadObjectCollectionWinterSnowman(theGame, poolRoadObjects);

            roadObjectCollectionBeachRoadTrees1 = new RoadObjectCollectionBeachRoadTrees1(theGame, poolRoadObjects);
            roadObjectCollectionBeachRoadTrees2 = new RoadObjectCollectionBeachRoadTrees2(theGame, poolRoadObjects);
            roadObjectCollectionBeachRoadSea = new RoadObjectCollectionBeachRoadSea(theGame, poolRoadObjects);
            roadObjectCollectionBeachRoadLounger = new RoadObjectCollectionBeachRoadLounger(theGame, poolRoadObjects);

            roadObjectCollectionSpookyRoadTrees1 = new RoadObjectCollectionSpookyRoadTrees1(theGame, poolRoadObjects);
            roadObjectCollectionSpookyRoadTrees2 = new RoadObjectCollectionSpookyRoadTrees2(theGame, poolRoadObjects);
            roadObjectCollectionSpookyRoadFence = new RoadObjectCollectionSpookyRoadFence(theGame, poolRoadObjects);
            roadObjectCollectionSpookyRoadGravestone = new RoadObjectCollectionSpookyRoadGravestone(theGame, poolRoadObjects);
            roadObjectCollectionSpookyRoadLamps = new RoadObjectCollectionSpookyRoadLamps(theGame, poolRoadObjects);
            roadObjectCollectionSpookyRoadHouse = new RoadObjectCollectionSpookyRoadHouse(theGame, poolRoadObjects);
            roadObjectCollectionSpookyRoadPumpkins = new RoadObjectCollectionSpookyRoadPumpkins(theGame, poolRoadObjects);

            roadObjectCollectionCurrentLeftRoadInner = GetRandomRoadObjectCollection(null, eObjectPosition.innerLeft);
            roadObjectCollectionCurrentRightRoadInner =
                GetRandomRoadObjectCollection(roadObjectCollectionCurrentLeftRoadInner, eObjectPosition.innerRight);
            roadObjectCollectionCurrentLeftRoadOuter =
                GetRandomRoadObjectCollection(roadObjectCollectionCurrentLeftRoadInner, eObjectPosition.outerLeft);
            roadObjectCollectionCurrentRightRoadOuter =
                GetRandomRoadObjectCollection(roadObjectCollectionCurrentLeftRoadInner, eObjectPosition.outerRight);

            // Built after the road slots because no selector returns these; GenerateNextPattern
            // reads the three current sign and flag collections when building their patterns.
            roadObjectCollectionDesertSigns = new RoadObjectCollectionDesertSigns(theGame, poolRoadObjects);
            roadObjectCollectionCurrentSigns = roadObjectCollectionDesertSigns;
            roadObjectCollectionLeftFlags = new RoadObjectCollectionFlagsLeft(theGame, poolRoadObjects);
            roadObjectCollectionCurrentLeftFlags = roadObjectCollectionLeftFlags;
            roadObjectCollectionRightFlags = new RoadObjectCollectionFlagsRight(theGame, poolRoadObjects);
            roadObjectCollectionCurrentRightFlags = roadObjectCollectionRightFlags;
        }

        public float MinHorizonY
        {
            get { return minHorizonY; }
        }

        public float MaxHorizonY
        {
            get { return maxHorizonY; }
        }

        /// <summary>
        /// Stores the render size and fixes the strip size; must precede UpdateHorizon and drawing,
        /// because w and h are zero until then. A 720-pixel viewport gives maxHorizonY 740.
        /// </summary>
        public virtual void Initialize(int renderWidth, int renderHeight, int viewportWidth, int viewportHeight)
        {
            this.renderWidth =renderWidth;
            this.renderHeight = renderHeight;
            this.ox = 0;
            this.oy = 0;
            this.w = 1280; // background image is 1280 x 360
            this.h = 360;
            this.minHorizonY = -20f; //break the horizon at this point
            this.maxHorizonY = viewportHeight + RoadSceneryGenerator.horizonBuffer;
        }

        /// <summary>
        /// Margin added below the viewport height for maxHorizonY.
        /// </summary>
        private const float horizonBuffer = 20f;

        /// <summary>
        /// Adds one entry per scenery type to every table, in enum order; each entry's position
        /// must equal its type's enum value, because every lookup uses the scenery index.
        /// </summary>
        public virtual void LoadContent()
        {
            this.list_ox_bg.Add(0); // grassy
            this.list_ox_bg.Add(0); // desert
            this.list_ox_bg.Add(0); // winter
            this.list_ox_bg.Add(0); // beach
            this.list_ox_bg.Add(0); // spooky

            // Each sheet holds two 1280 by 360 strips, at y 0 and y 360; grassy and desert take
            // the far strip from y 360 and the near one from y 0, the other three the reverse.
            this.list_oy_bg.Add(360); // grassy
            this.list_oy_bg.Add(360); // desert
            this.list_oy_bg.Add(000); // winter
            this.list_oy_bg.Add(000); // beach
            this.list_oy_bg.Add(000); // spooky

            this.list_ox_fg.Add(0); // grassy
            this.list_ox_fg.Add(0); // desert
            this.list_ox_fg.Add(0); // winter
            this.list_ox_fg.Add(0); // beach
            this.list_ox_fg.Add(0); // spooky

            this.list_oy_fg.Add(000); // grassy
            this.list_oy_fg.Add(000); // desert
            this.list_oy_fg.Add(360); // winter
            this.list_oy_fg.Add(360); // beach
            this.list_oy_fg.Add(360); // spooky

            // The back and front lists load the same sheet per type; only the offsets differ.
            listTextureBackgroundBack.Add(this.theGame.Content.Load<Texture2D>("images/grassy_sheet"));
            listTextureBackgroundBack.Add(this.theGame.Content.Load<Texture2D>("images/desert_sheet"));
            listTextureBackgroundBack.Add(this.theGame.Content.Load<Texture2D>("images/winter_sheet"));
            listTextureBackgroundBack.Add(this.theGame.Content.Load<Texture2D>("images/beach_sheet"));
            listTextureBackgroundBack.Add(this.theGame.Content.Load<Texture2D>("images/spooky_sheet"));

            listTextureBackgroundFront.Add(this.theGame.Content.Load<Texture2D>("images/grassy_sheet"));
            listTextureBackgroundFront.Add(this.theGame.Content.Load<Texture2D>("images/desert_sheet"));
            listTextureBackgroundFront.Add(this.theGame.Content.Load<Texture2D>("images/winter_sheet"));
            listTextureBackgroundFront.Add(this.theGame.Content.Load<Texture2D>("images/beach_sheet"));
            listTextureBackgroundFront.Add(this.theGame.Content.Load<Texture2D>("images/spooky_sheet"));

            // Only beach anchors the ground fill to the far strip; see DrawBackground.
            listAnchorToBackground.Add(false); // grassy
            listAnchorToBackground.Add(false); // desert
            listAnchorToBackground.Add(false); // winter
            listAnchorToBackground.Add(true); // beach
            listAnchorToBackground.Add(false); // spooky

            listColourSky.Add(new Color(127, 255, 255)); // 0 grassy
            listColourSky.Add(new Color(254, 61, 00)); // 1 desert
            listColourSky.Add(new Color(63, 16, 80)); // 2 winter
            listColourSky.Add(new Color(0, 152, 255)); // 3 beach
            listColourSky.Add(new Color(220, 135, 23)); // 4 spooky - yellow

            listColourBackground.Add(new Color(0, 178, 0)); // 0 grassy
            listColourBackground.Add(new Color(85, 23, 1)); // 1 desert
            listColourBackground.Add(new Color(241, 250, 255)); // 2 winter
            listColourBackground.Add(new Color(0, 198, 255)); // 3 beach
            listColourBackground.Add(new Color(123, 123, 123)); // 4 spooky

            listColourLightGrass.Add(new Color(0, 217, 0)); // 0 grassy
            listColourLightGrass.Add(new Color(230, 171, 077)); // 1 desert
            listColourLightGrass.Add(new Color(241, 250, 255)); // 2 winter
            listColourLightGrass.Add(new Color(228, 210, 196)); // 3 beach
            listColourLightGrass.Add(new Color(172, 165, 230)); // 4 spooky

            listColourDarkGrass.Add(new Color(0, 217, 0)); // 0 grassy
            listColourDarkGrass.Add(new Color(230, 171, 077)); // 1 desert
            listColourDarkGrass.Add(new Color(241, 250, 255)); // 2 winter
            listColourDarkGrass.Add(new Color(237, 219, 205)); // 3 beach
            listColourDarkGrass.Add(new Color(139, 132, 197)); // 4 spooky

            listColourBorder1.Add(DrawingPrimitives.HexToColor("ffee0000")); // 0 grassy
            listColourBorder1.Add(new Color(255, 0, 00)); // 1 desert
            listColourBorder1.Add(new Color(0, 38, 255)); // 2 winter
            listColourBorder1.Add(DrawingPrimitives.HexToColor("ffee0000")); // 3 beach
            listColourBorder1.Add(new Color(0, 0, 0)); // 4 spooky

            listColourBorder2.Add(new Color(255, 255, 255)); // 0 grassy
            listColourBorder2.Add(new Color(255, 255, 255)); // 1 desert
            listColourBorder2.Add(new Color(232, 235, 255)); // 2 winter
            listColourBorder2.Add(new Color(255, 255, 255)); // 3 beach
            listColourBorder2.Add(new Color(229, 229, 229)); // 4 spooky

            listColourLane.Add(new Color(255, 255, 255)); // 0 grassy
            listColourLane.Add(new Color(255, 255, 255)); // 1 desert
            listColourLane.Add(new Color(255, 255, 255)); // 2 winter
            listColourLane.Add(new Color(255, 255, 255)); // 3 beach
            listColourLane.Add(new Color(229, 229, 229)); // 4 spooky

            listColourLightRoad.Add(DrawingPrimitives.HexToColor("ffaaaaaa")); // 0 grassy
            listColourLightRoad.Add(new Color(229, 188, 108)); // 1 desert
            listColourLightRoad.Add(new Color(232, 224, 255)); // 2 winter
            listColourLightRoad.Add(new Color(155, 155, 155)); // 3 beach
            listColourLightRoad.Add(new Color(155, 155, 155)); // 4 spooky

            listColourDarkRoad.Add(DrawingPrimitives.HexToColor("ffa4a4a4")); // 0 grassy
            listColourDarkRoad.Add(new Color(215, 176, 97)); // 1 desert
            listColourDarkRoad.Add(new Color(226, 216, 255)); // 2 winter
            listColourDarkRoad.Add(new Color(145, 145, 145)); // 3 beach
            listColourDarkRoad.Add(new Color(145, 145, 145)); // 4 spooky

            // Water entries are null except for beach; ColourWaterCurrent and ColourWaterNext
            // return these nulls as they are.
            listColourWater.Add(null); // 0 grassy
            listColourWater.Add(null); // 1 desert
            listColourWater.Add(null); // 2 winter
            listColourWater.Add(new Color(50, 232, 202)); // 3 beach
            listColourWater.Add(null); // 4 spooky
        }

        /// <summary>
        /// Returns 1/(n+1) for n from 0 to 9, so one of 1, 0.5, 0.333 and so on down to 0.1, never
        /// zero: n = 3 gives 0.25.
        /// </summary>
        protected float Rand()
        {
            return 1f/(Game1.rnd.Next(MAX_RAND) + 1);
        }

        /// <summary>
        /// Empty here; a subclass that produces objects on demand can override it.
        /// </summary>
        public virtual void GenerateNextRoadObjects(int numToGenerate)
        {
        }

        /// <summary>
        /// These two virtual hooks defer to the collection by default.
        /// </summary>
        protected virtual Texture2D GetRoadObjectTexture(int type, RoadObjectCollection collection)
        {
            return collection.GetRoadObjectTexture(type);
        }

        protected virtual Point GetRoadObjectSpriteSheetDimensions(int type, RoadObjectCollection collection)
        {
            return collection.GetRoadObjectSpriteSheetDimensions(type);
        }

        /// <summary>
        /// Returns null for a segment GenerateRoadObjects has not filled, and throws when the array
        /// was never allocated or the index falls outside 0 to numTotalSegments minus 1.
        /// </summary>
        public virtual List<RoadObject> GetRoadObjects(int worldSegmentNumber)
        {
            // override when using dynamic number of visible road objects
            return roadObjectsFixedSize[worldSegmentNumber];
        }

        /// <summary>
        /// Handles only the seven pattern fields, matched by reference; any other pattern reaches
        /// the last branch with no collection and fails. Signs and flags get an equal repeating
        /// pattern over their collection's object types. Road slots are reset and given a newly
        /// picked collection, its object type count, and a segment count and interval.
        /// </summary>
        protected void GenerateNextPattern(RoadObjectPattern thePattern)
        {
            if (thePattern == patternRightSigns)
            {
                thePattern.SetEqualRepeating(roadObjectCollectionCurrentSigns.NumRoadObjectTypes, 500);
            }
            else if (thePattern == patternLeftFlags)
            {
                thePattern.SetEqualRepeating(roadObjectCollectionCurrentLeftFlags.NumRoadObjectTypes, 7500);
            }
            else if (thePattern == patternRightFlags)
            {
                thePattern.SetEqualRepeating(roadObjectCollectionCurrentRightFlags.NumRoadObjectTypes, 7500);
            }
            else
            {
                // Only the left inner branch refreshes currentInterval and currentNumSegments and
                // calls Init on its collection.
                thePattern.Reset();
                RoadObjectCollection theCollection = null;
                if (thePattern == patternLeftRoadInner)
                {
                    roadObjectCollectionCurrentLeftRoadInner = GetRandomRoadObjectCollection(null,
                                                                                             eObjectPosition.innerLeft);
                    theCollection = roadObjectCollectionCurrentLeftRoadInner;
                    currentInterval = theCollection.GetInterval();
                    currentNumSegments = theCollection.GetNumberOfSegments();
                    theCollection.Init();
                }
                else if (thePattern == patternRightRoadInner)
                {
                    // Right and outer slots are picked with the current left inner collection as
                    // dictator, so for grassy, desert and winter they match it.
                    roadObjectCollectionCurrentRightRoadInner = GetRandomRoadObjectCollection(
                        roadObjectCollectionCurrentLeftRoadInner, eObjectPosition.innerRight);
                    theCollection = roadObjectCollectionCurrentRightRoadInner;
                }
                else if (thePattern == patternLeftRoadOuter)
                {
                    roadObjectCollectionCurrentLeftRoadOuter = GetRandomRoadObjectCollection(
                        roadObjectCollectionCurrentLeftRoadInner, eObjectPosition.outerLeft);
                    theCollection = roadObjectCollectionCurrentLeftRoadOuter;
                }
                else if (thePattern == patternRightRoadOuter)
                {
                    roadObjectCollectionCurrentRightRoadOuter = GetRandomRoadObjectCollection(
                        roadObjectCollectionCurrentLeftRoadInner, eObjectPosition.outerRight);
                    theCollection = roadObjectCollectionCurrentRightRoadOuter;
                }
                thePattern.NumPatterObjects = theCollection.NumRoadObjectTypes;
                // Collections reporting fixed segments and intervals take the values last read
                // from the left inner collection, keeping the slots in step; the others use their
                // own.
                if (theCollection.IsFixedNumSegmentsAndIntervals())
                {
                    thePattern.NumSegments = currentNumSegments;
                    thePattern.Interval = currentInterval;
                }
                else
                {
                    thePattern.NumSegments = theCollection.GetNumberOfSegments();
                    thePattern.Interval = theCollection.GetInterval();
                }
            }
        }

        /// <summary>
        /// Fills numZones times zoneSize consecutive slots from 0; with 10 zones of 50 that is
        /// indexes 0 to 499, which must stay below numTotalSegments. Patterns carry state between
        /// calls, so segments are generated strictly in order.
        /// </summary>
        public virtual void GenerateRoadObjects()
        {
            int index = 0;
            for (int i = 0; i < (int)numZones; i++)
            {
                for (int j = 0; j < zoneSize; j++)
                {
                    // do not use pool here because each slot is only filled once
                    roadObjectsFixedSize[index] = GenerateSegmentRoadObjects(index, new List<RoadObject>());
                    index++;
                }
            }
        }

        /// <summary>
        /// Advances every pattern by one segment and fills roList with the objects of segment
        /// index.
        /// </summary>
        protected List<RoadObject> GenerateSegmentRoadObjects(int index, List<RoadObject> roList)
        {
            // World y of the segment: index 3 with a segment size of 200 gives 600.
            float segmentNumber = index * roadSegmentSize;
            RoadObject ro = null;
            int next;
            bool isNextPattern = false;
            // Each pattern advances once per segment whether or not an object results; the number
            // is fetched before regeneration, so the last value of an ending pattern is still
            // used.
            next = patternLeftRoadInner.getNextPatternNumber(ref isNextPattern);
            if (isNextPattern)
            {
                GenerateNextPattern(patternLeftRoadInner);
            }

            // Reset so a true left by the previous pattern's call is not read as this pattern's
            // end.
            isNextPattern = false;
            int nextRight = patternRightRoadInner.getNextPatternNumber(ref isNextPattern);
            if (isNextPattern)
            {
                GenerateNextPattern(patternRightRoadInner);
            }
            isNextPattern = false;
            int nextSign = patternRightSigns.getNextPatternNumber(ref isNextPattern);
            if (isNextPattern)
            {
                GenerateNextPattern(patternRightSigns);
            }
            isNextPattern = false;
            // Flag pattern numbers are not kept here; the calls only move the patterns forward and
            // regenerate them when they end.
            patternLeftFlags.getNextPatternNumber(ref isNextPattern);
            if (isNextPattern)
            {
                GenerateNextPattern(patternLeftFlags);
            }
            isNextPattern = false;
            patternRightFlags.getNextPatternNumber(ref isNextPattern);
            if (isNextPattern)
            {
                GenerateNextPattern(patternRightFlags);
            }


            // left inner 
            ro = roadObjectCollectionCurrentLeftRoadInner.GetRoadObject(next,
                                                                        RoadObjectCollection.Position.leftOfRoad,
                                                                        0f);

            // A collection can return null for a pattern number, meaning no object on this segment
            // for that slot.
            if (ro != null)
            {
                ro.yWorldPos = segmentNumber;
                roList.Add(ro);
            }
            // right inner 
            ro = roadObjectCollectionCurrentRightRoadInner.GetRoadObject(nextRight,
                                                                         RoadObjectCollection.Position.
                                                                             rightOfRoad, 0f);

            if (ro != null)
            {
                ro.yWorldPos = segmentNumber;
                // invert if road is on the right
                if (ro.invertXPos)
                {
                    // Mirrors the horizontal offset for the right side: 0.6 becomes -0.6.
                    ro.xOffset = -ro.xOffset;
                }

                roList.Add(ro);
            }
            // sign left
            ro = roadObjectCollectionCurrentSigns.GetRoadObject(nextSign,
                                                                RoadObjectCollection.Position.leftOfRoad, 0f);

            if (ro != null)
            {
                ro.yWorldPos = segmentNumber;
                roList.Add(ro);
            }

            return roList;
        }

        /// <summary>
        /// Copies one w by h strip at (ox, oy) from the sheet to a whole-pixel position, untinted,
        /// unrotated and at the given scale.
        /// </summary>
        private void DrawImage(SpriteBatch spriteBatch, Texture2D texture, float x, float y, float scale, int ox, int oy)
        {
            Rectangle source = new Rectangle(ox, oy, (int)w, (int)h);
            spriteBatch.Draw(
                texture,
                new Vector2((int)x, (int)y),
                source,
                Color.White,
                0f,
                new Vector2(0, 0),
                scale,
                SpriteEffects.None,
                0f);
        }

        /// <summary>
        /// Same as DrawImage but multiplies white by alpha, so 0 draws nothing visible and 1 draws
        /// opaque.
        /// </summary>
        private void DrawImageWithAlpha(SpriteBatch spriteBatch, Texture2D texture, float x, float y, float scale,
                                        float alpha, int ox, int oy)
        {
            Rectangle source = new Rectangle(ox, oy, (int)w, (int)h);
            spriteBatch.Draw(
                texture,
                new Vector2((int)x, (int)y),
                source,
                Color.White*alpha,
                0f,
                new Vector2(0, 0),
                scale,
                SpriteEffects.None,
                0f);
        }

        /// <summary>
        /// Draws in this order: the sky colour over the whole target, the far strip, a ground fill
        /// from the lower strip edge down, then the near strip on top. During a fade each strip is
        /// drawn for both types, outgoing at 1 minus alpha and incoming at alpha, and the flat
        /// colours are lerped.
        /// </summary>
        private void DrawBackground(SpriteBatch spriteBatch, float position)
        {
            Color skyFill;
            Color groundFill;
            if (isTransitioning)
            {
                // At alpha 0.5 each fill lies halfway between the two types' colours.
                skyFill = Color.Lerp(listColourSky[currentSceneryIndex], listColourSky[nextSceneryIndex],
                                     currentTransitionAlpha);
                groundFill = Color.Lerp(listColourBackground[currentSceneryIndex], listColourBackground[nextSceneryIndex],
                                        currentTransitionAlpha);
            }
            else
            {
                skyFill = listColourSky[currentSceneryIndex];
                groundFill = listColourBackground[currentSceneryIndex];
            }

            DrawingPrimitives.FillRect(spriteBatch, 0, 0, renderWidth, renderHeight, skyFill);
            // draw the background
            float offsetI = (position*BACKGROUND_SCROLL_FACTOR)%w;

            // Three copies at offset minus w, offset and offset plus w keep the 1280-wide strip
            // covering the screen: position 3000 gives 750, drawing at -530, 750 and 2030; a
            // negative position yields a negative remainder, which the copies still cover.
            if (isTransitioning)
            {
                DrawImageWithAlpha(spriteBatch, listTextureBackgroundBack[currentSceneryIndex], offsetI - w, backgroundYBack,
                                   1, 1 - currentTransitionAlpha, list_ox_bg[currentSceneryIndex],
                                   list_oy_bg[currentSceneryIndex]);
                DrawImageWithAlpha(spriteBatch, listTextureBackgroundBack[currentSceneryIndex], offsetI + w, backgroundYBack,
                                   1, 1 - currentTransitionAlpha, list_ox_bg[currentSceneryIndex],
                                   list_oy_bg[currentSceneryIndex]);
                DrawImageWithAlpha(spriteBatch, listTextureBackgroundBack[currentSceneryIndex], offsetI, backgroundYBack, 1,
                                   1 - currentTransitionAlpha, list_ox_bg[currentSceneryIndex],
                                   list_oy_bg[currentSceneryIndex]);
                DrawImageWithAlpha(spriteBatch, listTextureBackgroundBack[nextSceneryIndex], offsetI - w, backgroundYBack, 1,
                                   currentTransitionAlpha, list_ox_bg[nextSceneryIndex], list_oy_bg[nextSceneryIndex]);
                DrawImageWithAlpha(spriteBatch, listTextureBackgroundBack[nextSceneryIndex], offsetI + w, backgroundYBack, 1,
                                   currentTransitionAlpha, list_ox_bg[nextSceneryIndex], list_oy_bg[nextSceneryIndex]);
                DrawImageWithAlpha(spriteBatch, listTextureBackgroundBack[nextSceneryIndex], offsetI, backgroundYBack, 1,
                                   currentTransitionAlpha, list_ox_bg[nextSceneryIndex], list_oy_bg[nextSceneryIndex]);
            }
            else
            {
                DrawImage(spriteBatch, listTextureBackgroundBack[currentSceneryIndex], offsetI - w, backgroundYBack, 1,
                          list_ox_bg[currentSceneryIndex], list_oy_bg[currentSceneryIndex]);
                DrawImage(spriteBatch, listTextureBackgroundBack[currentSceneryIndex], offsetI + w, backgroundYBack, 1,
                          list_ox_bg[currentSceneryIndex], list_oy_bg[currentSceneryIndex]);
                DrawImage(spriteBatch, listTextureBackgroundBack[currentSceneryIndex], offsetI, backgroundYBack, 1,
                          list_ox_bg[currentSceneryIndex], list_oy_bg[currentSceneryIndex]);
            }


            // fill the ground below the horizon line
            int yHorBgFill;
            // The anchor flag is read for the current type only, even during a fade. With the far
            // strip at y -30 and the near at -40, the fill starts at min(330, 320) = 320 when not
            // anchored and at 330 for beach.
            if (listAnchorToBackground[currentSceneryIndex])
            {
                yHorBgFill = (int)(backgroundYBack + 360f);
            }
            else
            {
                yHorBgFill = Math.Min((int)(backgroundYBack + 360f), (int)(backgroundYFront + 360f));
            }
            DrawingPrimitives.FillRect(spriteBatch, 0, yHorBgFill, renderWidth, renderHeight - yHorBgFill, groundFill);

            // draw foreground image
            offsetI = (position*FOREGROUND_SCROLL_FACTOR)%w;
            // The near layer wraps at half the road position: 3000 gives 1500 % 1280 = 220.
            if (isTransitioning)
            {
                DrawImageWithAlpha(spriteBatch, listTextureBackgroundFront[currentSceneryIndex], offsetI - w, backgroundYFront, 1,
                                   1 - currentTransitionAlpha, list_ox_fg[currentSceneryIndex], list_oy_fg[currentSceneryIndex]);
                DrawImageWithAlpha(spriteBatch, listTextureBackgroundFront[currentSceneryIndex], offsetI + w, backgroundYFront, 1,
                                   1 - currentTransitionAlpha, list_ox_fg[currentSceneryIndex], list_oy_fg[currentSceneryIndex]);
                DrawImageWithAlpha(spriteBatch, listTextureBackgroundFront[currentSceneryIndex], offsetI, backgroundYFront, 1,
                                   1 - currentTransitionAlpha, list_ox_fg[currentSceneryIndex], list_oy_fg[currentSceneryIndex]);
                DrawImageWithAlpha(spriteBatch, listTextureBackgroundFront[nextSceneryIndex], offsetI - w, backgroundYFront, 1,
                                   currentTransitionAlpha, list_ox_fg[nextSceneryIndex], list_oy_fg[nextSceneryIndex]);
                DrawImageWithAlpha(spriteBatch, listTextureBackgroundFront[nextSceneryIndex], offsetI + w, backgroundYFront, 1,
                                   currentTransitionAlpha, list_ox_fg[nextSceneryIndex], list_oy_fg[nextSceneryIndex]);
                DrawImageWithAlpha(spriteBatch, listTextureBackgroundFront[nextSceneryIndex], offsetI, backgroundYFront, 1,
                                    currentTransitionAlpha, list_ox_fg[nextSceneryIndex], list_oy_fg[nextSceneryIndex]);
            }
            else
            {
                DrawImage(spriteBatch, listTextureBackgroundFront[currentSceneryIndex], offsetI - w, backgroundYFront, 1,
                          list_ox_fg[currentSceneryIndex], list_oy_fg[currentSceneryIndex]);
                DrawImage(spriteBatch, listTextureBackgroundFront[currentSceneryIndex], offsetI + w, backgroundYFront, 1,
                          list_ox_fg[currentSceneryIndex], list_oy_fg[currentSceneryIndex]);
                DrawImage(spriteBatch, listTextureBackgroundFront[currentSceneryIndex], offsetI, backgroundYFront, 1,
                          list_ox_fg[currentSceneryIndex], list_oy_fg[currentSceneryIndex]);
            }
        }

        /// <summary>
        /// Shifts both strips by the height difference: player 1000 and camera 1500 give near y
        /// -45, far y -33.75 and horizonY 315 with h 360. The far strip moving three quarters as
        /// much gives vertical parallax.
        /// </summary>
        public void UpdateHorizon(float playerHeight, float cameraHeight)
        {
            backgroundYFront = (playerHeight - cameraHeight) * HORIZON_FACTOR;
            backgroundYBack = backgroundYFront * 0.75f;
            horizonY = backgroundYFront + h;
        }

        /// <summary>
        /// Only the fade needs per-frame work here; it uses the frame's elapsed seconds, not
        /// lastDelta.
        /// </summary>
        public virtual void Update(GameTime gameTime, float lastDelta, float limit)
        {
            if (this.isTransitioning)
            {
                float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
                this.UpdateSceneryTransition(delta);
            }
        }

        /// <summary>
        /// Draws only the background layers; the position argument drives their horizontal
        /// scrolling.
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, float position)
        {
            this.DrawBackground(spriteBatch, position);
        }
    }
}

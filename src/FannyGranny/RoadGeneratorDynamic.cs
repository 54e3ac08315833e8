/*
 * Generates an endless road procedurally as a sequence of segments, each with a height and a curve
 * value. Segments are grouped into zones of zoneSize. At each zone boundary a small state machine
 * picks straight, up or down for height and straight, negative or positive for curve. Each segment
 * in a zone eases from the running totals toward the totals plus a random final offset. Segments
 * come from a preallocated pool and live in a ring buffer indexed by world segment number modulo
 * its length. GenerateRoad fills the start; GenerateNextSegments returns passed segments to the
 * pool and writes new ones ahead.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ResourcePool;

namespace FannyGranny
{
    class RoadGeneratorDynamic : RoadGenerator
    {
        private const uint NUM_SEGMENTS = 858993459;


        Pool<RoadSegment> poolRoadSegments;
        public RoadSegment[] roadSegments;

        /// <summary>
        /// Static, so the most recently constructed generator sets the ring size seen through this
        /// field by every instance.
        /// </summary>
        public static int numMaxSegmentsInMem = 0;

        //states
        int currentStateH = 0; // 0 straight
        int currentStateC = 0; // 0 straight
        float currentHeight = 0.0f;
        float currentCurve = 0.0f;

        int currentSegmentNum = 0;

        int currentZoneIndex = 0; // within a zone

        float finalHeight = 0.0f;
        float finalCurve = 0.0f;
        float currentMinFactor = 1.0f;

        /// <summary>
        /// The row is the current state and the column picks the next. Column 0 always leads to
        /// straight. Columns 1 and 2 give up or down from straight, and from an up or down state
        /// they lead to the opposite slope.
        /// </summary>
        int[,] transitionH = new int[,]
			{
				{0,1,2}, // transform depending on number of rand() calls, straight, up, down, up, up, up, down, down, down
				{0,2,2}, // downhill only
				{0,1,1},  // uphill only
			};

        int[,] transitionC = new int[,]
			{
				{0,1,2},
				{0,2,2},
				{0,1,1}
			};

        public RoadGeneratorDynamic(Game1 theGame, Road theRoad, float numZones, float zoneSize, int roadSegmentSize, float depthOfField)
            : base(theGame, theRoad, numZones, zoneSize, roadSegmentSize, depthOfField)
        {
            // The ring holds four depths of field of segments; with depthOfField 100 that is 400
            // slots and 400 preallocated segments, of which GenerateRoad fills the first 200.
            numMaxSegmentsInMem = (int)depthOfField * 4;
            roadSegments = new RoadSegment[numMaxSegmentsInMem];
            poolRoadSegments = new Pool<RoadSegment>(null, numMaxSegmentsInMem, true);
        }

        public override float CalcNumTotalSegments(float numZones, float zoneSize)
        {
            return 858993459.0f;
        }

        public override float CalcMaxWorldPosY(float numTotalSegments, int roadSegmentSize)
        {
            return (858993459L * roadSegmentSize);
        }

        public void SetMinFactor(int sceneryIndex)
        {
            // Each scenery index from 0 to 4 raises the minimum-height factor by 0.2; any other
            // index keeps the previous factor.
            switch (sceneryIndex)
            {
                case 0:
                    {
                        currentMinFactor = 1.0f;
                        break;
                    }
                case 1:
                    {
                        currentMinFactor = 1.2f;
                        break;
                    }
                case 2:
                    {
                        currentMinFactor = 1.4f;
                        break;
                    }
                case 3:
                    {
                        currentMinFactor = 1.6f;
                        break;
                    }
                case 4:
                    {
                        currentMinFactor = 1.8f;
                        break;
                    }
            }
        }

        private int GetMaxHeight()
        {
            int maxHeight = 0;
            int roadLevel = theGame.GamePlayStateManager.LevelRoad;
            // Passes LevelRoad with the range 1 to 10 and the bounds MinHeight × currentMinFactor
            // and MaxHeight to Util.ScaleToRange, then truncates the result to an int.
            maxHeight = (int)Util.ScaleToRange(roadLevel, 1, 10, MinHeight * currentMinFactor, MaxHeight);

            return maxHeight;
        }

        private int GetMaxCurve()
        {
            int maxCurve = 0;

            int roadLevel = theGame.GamePlayStateManager.LevelRoad;
            maxCurve = (int)Util.ScaleToRange(roadLevel, 1, 10, MinCurve, MaxCurve);

            return maxCurve;
        }

        private void InitZone()
        {
            // Picks the offset the coming zone reaches by its end; a straight state adds zero, so
            // the road stays level or unbent across that zone. For curve, state 1 bends negative
            // and state 2 positive, the reverse of the height signs.
            currentZoneIndex = 0;

            finalHeight = 0.0f;
            switch (currentStateH)
            {
                case 0: { finalHeight = 0.0f; break; }
                case 1: { finalHeight = GetMaxHeight() * Rand(); break; }
                case 2: { finalHeight = -GetMaxHeight() * Rand(); break; }
            }

            finalCurve = 0.0f;
            switch (currentStateC)
            {
                case 0: { finalCurve = 0.0f; break; }
                case 1: { finalCurve = -GetMaxCurve() * Rand(); break; }
                case 2: { finalCurve = GetMaxCurve() * Rand(); break; }
            }

        }

        private void InitNextZone()
        {
            // Folding the finished zone's offsets into the running totals makes the next zone
            // start where this one ended, so height and curve stay continuous.
            currentHeight += finalHeight;
            currentCurve += finalCurve;

            // When Rand() is below mountainy, a second Rand() rounded to 0 or 1 chooses column 1
            // or 2; otherwise column 0 sends the state to straight.
            if (Rand() < mountainy) currentStateH = transitionH[currentStateH, 1 + (int)Math.Round(Rand())];
            else currentStateH = transitionH[currentStateH, 0];

            if (Rand() < curvy) currentStateC = transitionC[currentStateC, 1 + (int)Math.Round(Rand())];
            else currentStateC = transitionC[currentStateC, 0];

            switch (currentStateH)
            {
                case 1: // uphill
                    {
                        // The horizon limits override the random choice. An uphill pick becomes
                        // downhill while HorizonY is above MaxHorizonY, and a downhill pick
                        // becomes uphill while it is below MinHorizonY.
                        if (theRoad.RoadSceneryGenerator.HorizonY > theRoad.RoadSceneryGenerator.MaxHorizonY) currentStateH = 2;
                        break;
                    }
                case 2: // downhill
                    {
                        if (theRoad.RoadSceneryGenerator.HorizonY < theRoad.RoadSceneryGenerator.MinHorizonY) currentStateH = 1;
                        break;
                    }
            }

            if (this.isForceStraight == true)
            {
                // isForceStraight only suppresses curves; height still follows its state machine.
                currentStateC = transitionC[currentStateC, 0];
            }
        }

        private RoadSegment GenerateSegment(int zoneIndex)
        {
            RoadSegment segment = poolRoadSegments.New("rs");

            // The sine term runs from 0 at zoneIndex 0 to 2 at zoneIndex equal to zoneSize, so
            // segments ease from the running total to the total plus the full final offset. For
            // finalHeight 40, the zone's first segment adds 0 and its boundary segment adds 40.
            segment.height = currentHeight + finalHeight / 2.0f * (float)(1 + Math.Sin(zoneIndex / zoneSize * Math.PI - Math.PI / 2));
            segment.curve = currentCurve + finalCurve / 2.0f * (float)(1 + Math.Sin(zoneIndex / zoneSize * Math.PI - Math.PI / 2));

            return segment;
        }

        public override void GenerateRoad()
        {
            InitZone();

            // initial spec
            int terrainArrLength = (int)depthOfField * 2;

            for (int i = 0; i < terrainArrLength; i++)
            {
                RoadSegment segment = GenerateSegment(currentZoneIndex);
                roadSegments[i] = segment;

                // The i > 0 test keeps the first segment from ending the zone it starts. After
                // that, every multiple of zoneSize starts a new zone once the boundary segment has
                // been generated with the old zone's values.
                if (i > 0 && i % zoneSize == 0) // have reached end, move to next zone
                {
                    InitNextZone();
                    InitZone();
                }
                else
                {
                    currentZoneIndex++;
                }
                currentSegmentNum++;
            }

        }

        private void ReturnRoadSegmentsToPool(int startIndex, int endIndex)
        {
            for(int i = startIndex; i <= endIndex; i++)
            {
                // World numbers wrap onto ring slots, so only numbers still held in the ring
                // should be passed here.
                int segmentIndex = i % numMaxSegmentsInMem;
                this.poolRoadSegments.Return(roadSegments[segmentIndex]);
            }
        }

        public override void GenerateNextSegments(int numToGenerate, int currentSegmentIndex, int prevStartIndex)
        {
            if (currentSegmentNum >= numTotalSegments)
            {
                return;
            }

            // Passed segments from prevStartIndex up to one before currentSegmentIndex go back to
            // the pool before new ones are drawn; if currentSegmentIndex is not above
            // prevStartIndex, nothing is returned.
            ReturnRoadSegmentsToPool(prevStartIndex, currentSegmentIndex - 1);

			for (int i = 0; i < numToGenerate; i++)
			{
                // New segments overwrite ring slots by world number; with 400 slots, segment 405
                // goes to slot 5.
                int segmentIndex = currentSegmentNum % numMaxSegmentsInMem;

                RoadSegment segment = GenerateSegment(currentZoneIndex);
                roadSegments[segmentIndex] = segment;

                if (currentSegmentNum % zoneSize == 0) // have reached end, move to next zone
                {
                    InitNextZone();
                    InitZone();
                }
                else
                {
                    currentZoneIndex++;
                }

                // Stops without advancing once the total is reached, leaving the rest of the
                // requested count ungenerated.
                if (currentSegmentNum >= numTotalSegments)
                {
                    return;
                }

                currentSegmentNum++;
			}

		}

        public override RoadSegment GetSegment(int worldSegmentNumber)
        {
            int segmentIndex = worldSegmentNumber % numMaxSegmentsInMem;
            // Only the most recent numMaxSegmentsInMem segment numbers are meaningful; an older
            // number reads whatever newer segment now shares its slot.
            return roadSegments[segmentIndex];
        }
    }
}

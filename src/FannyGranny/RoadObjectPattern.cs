/*
 * Decides, one road segment at a time, which roadside object type (if any) goes on each segment.
 * Each call to getNextPatternNumber advances a segment counter and returns either a type index or
 * -1 for an empty segment. The pattern is finished once the counter reaches numSegments. Objects
 * appear either every interval segments or at random with a set chance, and the type is either
 * picked at random or cycled in order. Reset restarts the counters without changing the settings,
 * while ResetPattern and SetEqualRepeating replace the settings and then reset.
 */
using Microsoft.Xna.Framework;

namespace FannyGranny
{
    //--------------------------------------------------------
    // - Class: RoadObjectPattern
    //
    // - Description: a pattern for a road object.
    //                Used to help popuate the road with road objects
    //                in a repeating pattern.
    //------------------------------------------------------------
    public class RoadObjectPattern
    {
        // default constants
        private const int DEFAULT_INTERVAL = 5;
        private const int DEFAULT_RANDOM_RANGE = 10;
        private const int DEFAULT_RANDOM_CHANCE = 1;
        private const int DEFAULT_NUM_SEGMENTS = 100;
        private const int DEFAULT_NUM_PATTERNS = 1;

        // default pattern data
        private int counterIncrement;
        /// <summary>
        /// Counts only the segments that received an object, so the sequential type order advances
        /// per placed object, not per segment.
        /// </summary>
        private int counterPattern;
        private bool isFinished;

        // pattern changing
        private bool isRandomPattern;
        private bool isRandomInterval;

        // total number of segments in a pattern
        private int numSegments = DEFAULT_NUM_SEGMENTS;

        // total number of pattern objects in a pattern
        private int numPatternObjects = DEFAULT_NUM_PATTERNS;

        // interval between patterns
        private int interval = DEFAULT_INTERVAL;

        // random interval args;
        private int randomRange = DEFAULT_RANDOM_RANGE;
        /// <summary>
        /// With the defaults, a segment gets an object when Next(11) is below 1, a chance of 1 in
        /// 11.
        /// </summary>
        private int randomChance = DEFAULT_RANDOM_CHANCE;

        /////////////////////////////
        // - Get/Set Properties -
        /////////////////////////////
        public int Interval
        {
            get { return this.interval; }
            set { this.interval = value; }
        }

        public int NumSegments
        {
            get { return this.numSegments; }
            set { this.numSegments = value; }
        }

        public int NumPatterObjects
        {
            get { return this.numPatternObjects; }
            set { this.numPatternObjects = value; }
        }

        public bool IsFinished
        {
            get { return this.isFinished; }
        }

        public bool IsRandomPattern
        {
            get { return this.isRandomPattern; }
            set { this.isRandomPattern = value; }
        }

        public bool IsRandomInterval
        {
            get { return this.isRandomInterval; }
            set { this.isRandomInterval = value; }
        }

        public int RandomRange
        {
            get { return this.randomRange; }
            set { this.randomRange = value; }
        }

        public int RandomChance
        {
            get { return this.randomChance; }
            set { this.randomChance = value; }
        }


        ////////////////////////////////////////////////
        // - Function: RoadObjectPattern
        // - Description: Constructor
        /////////////////////////////////////////////////
        public RoadObjectPattern()
        {
            // The parameterless constructor keeps the default interval of 5 and leaves both random
            // modes off.
            InitPattern();
        }

        public RoadObjectPattern(int numSegments, int numPatternObjects, int interval)
        {
            ResetPattern(numSegments, numPatternObjects, interval);
        }

        public void SetEqualRepeating(int numPatternObjects, int interval)
        {
            this.Reset();
            this.numPatternObjects = numPatternObjects;
            this.interval = interval;
            // The total length fits exactly one pass. For example, 3 objects with interval 4 gives
            // 12 segments, with types 0, 1 and 2 placed at segments 0, 4 and 8.
            this.numSegments = numPatternObjects * interval;
        }

        ////////////////////////////////////////////////
        // - Function: Reset
        // - Description: resets pattern. but doesn't
        //                change pattern data.
        /////////////////////////////////////////////////
        public void Reset()
        {
            this.isFinished = false;
            this.counterIncrement = 0;
            this.counterPattern = 0;

        }


        ////////////////////////////////////////////////
        // - Function: InitPattern
        // - Description: initialze the default pattern
        /////////////////////////////////////////////////
        private void InitPattern()
        {
            this.numSegments = DEFAULT_NUM_SEGMENTS;
            this.numPatternObjects = 1;
            Reset();
        }


        ////////////////////////////////////////////////
        // - Function: ResetPattern
        // - Description: resets pattern
        /////////////////////////////////////////////////
        public void ResetPattern(int numSegments, int numPatternObjects, int interval)
        {
            this.numSegments = numSegments;
            this.numPatternObjects = numPatternObjects;
            this.interval = interval;

            Reset();
        }

        ////////////////////////////////////////////////
        // - Function: getNextPatternNumber
        //
        // - Description: Gets next pattern.
        //                
        ///////////////////////////////////////////////
        public int getNextPatternNumber(ref bool isFinished)
        {
            // The ref parameter isFinished shadows the field of the same name, which is always
            // accessed through this.
            bool doInterval = false;
            isFinished = false;

            int patternType = -1;

            // check to see if pattern is complete.
            if (this.isFinished)
            {
                // Once finished, every later call returns -1 and reports finished until Reset is
                // called.
                isFinished = true;
                return patternType;
            }

            // determine if pattern has interval
            if (this.isRandomInterval)
            {
                // determin if random pattern
                int randRange = Game1.rnd.Next(this.randomRange + 1);
                // Next(randomRange + 1) yields 0 through randomRange, so the chance of placing an
                // object is randomChance / (randomRange + 1).
                if (randRange < this.randomChance)
                {
                    doInterval = true;
                }
            }
            else
            {
                // In fixed mode, segment 0 always gets an object and then every interval-th
                // segment does. This mode needs interval to be non-zero.
                doInterval = (((counterIncrement) % interval) == 0);
            }

            if (doInterval)
            {
                if (this.isRandomPattern)
                {
                    // A random type is drawn from 0 up to numPatternObjects - 1.
                    patternType = Game1.rnd.Next(this.numPatternObjects);
                }
                else
                {
                    // Example with 2 object types and interval 5: segments 0, 5, 10 and 15 get
                    // types 0, 1, 0 and 1, and every other segment returns -1.
                    patternType = counterPattern % this.numPatternObjects;
                    counterPattern++;
                }
            }

            // update actual road segment counter
            counterIncrement++;

            // set new finished state
            this.isFinished = (counterIncrement == this.numSegments);
            isFinished = this.isFinished;

            return patternType;
        }
    }
}

/*
 * Moves an object along a chain of curves stored as one flat waypoint list, where each curve takes
 * NumPointsPerCurve consecutive points and a subclass supplies the curve formula through
 * GetNextCurvePosition. Callers add waypoints, may call SampleCurves to measure each curve's
 * length, then call a GetNextPosition method once per frame. Those methods start lazily at the
 * first curve, or the last when going backward. They step the parameter time across 0..1 and hop
 * to the next curve when it runs past the end, repeating or finishing as configured. Init and
 * ResetPosition rewind this shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace BezierCurves
{
    public abstract class CurveMoveController
    {
        protected abstract int NumPointsPerCurve { get; }

        private int CurrentSampleIndex
        {
            // Maps the point index to the curve's place in the order SampleCurves visits them:
            // with four points per curve and eight waypoints, index 4 going forward and index 3
            // going backward both give 1.
            get { return (directionForward ? currentPointIndex : points.Count - 1 - currentPointIndex) / NumPointsPerCurve; }
        }

        private bool isSampled
        {
            // True once SampleCurves has stored lengths, which makes SetCurrentDistance use them
            // instead of straight-line distances.
            get { return curveLengths.Count > 0; }
        }

        public float Time
        {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// Fixed parameter step used only by the parameterless GetNextPositionRotationForTime; it
        /// ignores speed, curve length and elapsed time.
        /// </summary>
        public float Increment
        {
            get { return increment;  }
            set { increment = value;  }
        }


        /// <summary>
        /// Counts whole curves only: with four points per curve, ten waypoints give two curves.
        /// </summary>
        public int NumCurves { get { return points.Count / NumPointsPerCurve; } }
        public bool IsWaypointReached { get { return isWaypointReached; } }
        public bool DirectionForward { get { return directionForward; } set { directionForward = value; } }
        public bool Finished { get { return finished; } }
        public bool Repeat { get { return repeat; } set { repeat = value; } }


        public int NumTimesRepeated { get { return numTimesRepeated; } }
        /// <summary>
        /// -1 repeats without limit; any other value counts total passes when Repeat is on, so 3
        /// means two wraps back to the start.
        /// </summary>
        public int NumTimesToRepeat { get { return numTimesToRepeat; } set { numTimesToRepeat = value; } }


        /// <summary>
        /// Only the magnitude is used when stepping, so the direction of travel comes from
        /// DirectionForward.
        /// </summary>
        public float Speed { get { return speed; } set { speed = value; } }
        /// <summary>
        /// Added to every waypoint when a curve is loaded, so the waypoints describe the path
        /// relative to this point.
        /// </summary>
        public Vector2 StartingPoint { get { return startingPoint; } set { startingPoint = value; } }
        private float currentDistance;
        private Vector2 nextPos;
        private float stepCount;
        private float stepSize;
        private List<Vector2> points = new List<Vector2>();
        /// <summary>
        /// Points of the current curve, already offset by StartingPoint and always in ascending
        /// index order.
        /// </summary>
        private List<Vector2> currentPoints = new List<Vector2>();
        private List<float> curveLengths = new List<float>();
        /// <summary>
        /// -1 means not started; otherwise this is the first point of the current curve going
        /// forward, or its last point going backward.
        /// </summary>
        private int currentPointIndex = -1;

        private bool finished;
        private bool repeat;
        private int numTimesRepeated;
        private int numTimesToRepeat;
        private float speed;
        private Vector2 startingPoint;
        private float time;

        private bool directionForward = true;
        private bool isWaypointReached;

        private Vector2 prevPos;
        private bool isPrevPosSet;
        private float increment;

        public CurveMoveController()
        {
            Init();
        }

        /// <summary>
        /// Clears waypoints and sampled lengths, so waypoints must be added again afterwards;
        /// numTimesToRepeat ends at 0, while prevPos, isPrevPosSet and increment keep their values.
        /// </summary>
        public void Init()
        {
            finished = false;
            currentPointIndex = -1;
            currentDistance = 0f;
            numTimesToRepeat = -1;
            nextPos = Vector2.Zero;
            stepCount = 0;
            stepSize = 0;
            repeat = false;
            numTimesRepeated = 0;
            numTimesToRepeat = 0;
            speed = 0;
            startingPoint = Vector2.Zero;
            time = 0;
            isWaypointReached = false;
            directionForward = true;

            points.Clear();
            currentPoints.Clear();
            curveLengths.Clear();
        }

        public CurveMoveController(float speed, bool repeat)
        {
            Init(speed, repeat);
        }

        public void Init(float speed, bool repeat)
        {
            Init();
            this.speed = speed;
            this.repeat = repeat;
        }

        public CurveMoveController(float speed, bool repeat, Vector2 startingPoint, bool directionForward)
        {
            Init(speed, repeat, startingPoint, directionForward);           
        }

        public void Init(float speed, bool repeat, Vector2 startingPoint, bool directionForward)
        {
            Init(speed, repeat);
            this.startingPoint = startingPoint;
            this.directionForward = directionForward;
            if (!directionForward)
                time = 1.0f;
        }

        /// <summary>
        /// Advances one curve for SampleCurves; returning false ends its loop when no whole curve
        /// remains.
        /// </summary>
        private bool GetNextSetOfSamplePoints()
        {
            if (directionForward)
                currentPointIndex += NumPointsPerCurve;
            else
                currentPointIndex -= NumPointsPerCurve;

            if (!ValidateCurrentPoint())
            {
                return false;
            }

            SetCurrentPoints();
            return true;
        }

        /// <summary>
        /// Approximates each curve's arc length by summing numSamples straight chords; for example,
        /// 10 samples evaluate the curve at 0.1, 0.2 and so on up to 1.0. The position is reset
        /// before and after, so movement starts again from the first curve. Call it after the
        /// waypoints and direction are set; with numSamples 0 every length is 0.
        /// </summary>
        public void SampleCurves(int numSamples)
        {
            float time = 0, distance = 0, segmentDistance = 0;
            Vector2 prevPos = Vector2.Zero, nextPos = Vector2.Zero;
            ResetPosition();
            curveLengths.Clear();

            if(directionForward)
                currentPointIndex = 0;
            else
                currentPointIndex = points.Count - 1;
            
            // With too few waypoints for one curve, no lengths are stored and movement uses
            // straight-line distances.
            if (!ValidateCurrentPoint())
            {
                ResetPosition();
                return;
            }          

            do
            {
                SetCurrentPoints();
                segmentDistance = 0;
                time = (directionForward) ? 0 : 1;
                prevPos = GetWayPoint(currentPointIndex);
                for (int curveSampleNum = 0; curveSampleNum < numSamples; curveSampleNum++)
                {
                    if (directionForward)
                        time += 1f / numSamples;
                    else
                        time -= 1f / numSamples;

                    nextPos = GetNextCurvePosition(time, currentPoints);
                    distance = Vector2.Distance(nextPos, prevPos);
                    segmentDistance += distance;

                    prevPos = nextPos;
                }

                curveLengths.Add(segmentDistance);
            } while (GetNextSetOfSamplePoints());

            this.ResetPosition();
        }

        public void AddWayPoint(Vector2 waypoint)
        {
            points.Add(waypoint);
        }

        private Vector2 GetWayPoint(int n)
        {
            return points[n] + StartingPoint;
        }

        /// <summary>
        /// Sets the length of the current curve, using the sampled curve length if available,
        /// otherwise the straight distance between the curve's first and last points.
        /// The result is stored in the field currentDistance.
        /// </summary>
        private void SetCurrentDistance()
        {
            // A bending curve is longer than its chord, so unsampled curves are crossed faster
            // than Speed.
            if (isSampled)
            {
                currentDistance = curveLengths[CurrentSampleIndex];
            }
            else
                currentDistance = Vector2.Distance(currentPoints[0], currentPoints[NumPointsPerCurve - 1]);
        }

        /// <summary>
        /// Going backward the loop still adds points in ascending order: index 7 with four points
        /// adds points 4, 5, 6 and 7. Both directions therefore share the same geometry, and only
        /// the direction of time differs.
        /// </summary>
        private void SetCurrentPoints()
        {
            currentPoints.Clear();
            if (directionForward)
            {
                for (int i = 0; i < NumPointsPerCurve; i++)
                {
                    currentPoints.Add(GetWayPoint(currentPointIndex + i));
                }
            }
            else
            {
                for (int i = NumPointsPerCurve - 1; i >= 0; i--)
                {
                    currentPoints.Add(GetWayPoint(currentPointIndex - i));
                }
            }
        }

        
        /// <summary>
        /// Going forward, index 4 with four points per curve needs at least 8 waypoints; going
        /// backward, index 5 needs points 2 to 5, so the curve's first point must not be below 0.
        /// </summary>
        private bool ValidateCurrentPoint()
        {
            if (directionForward)
            {
                return (currentPointIndex + NumPointsPerCurve - 1) < points.Count;
            }
            else
            {
                return currentPointIndex < points.Count && currentPointIndex - (NumPointsPerCurve - 1) >= 0;
            }
        }

        /// <summary>
        /// For example, a curve 300 long at speed 100 with elapsedTime 0.016 gives stepCount 187.5
        /// and stepSize about 0.0053, so the curve takes about three seconds. With zero speed or
        /// zero elapsed time, stepCount becomes infinity and stepSize becomes 0, so the object
        /// stays still.
        /// </summary>
        private void CalculateStepCountAndSize(float elapsedTime)
        {
            //Calculate the number of steps needed to reach the end of the current curve
            //Then divide that into 1 to get the increment amount needed to take
            //Do this for time taken (dt)
            stepCount = currentDistance / (Math.Abs(Speed) * elapsedTime);
            stepSize = 1f / stepCount;            
        }

        private void IncrementTime()
        {
            if (directionForward)
            {
                time += stepSize;
            }
            else
            {
                time -= stepSize;
            }
        }

        /// <summary>
        /// Increment the current index so points are pulled from the next curve
        /// </summary>
        private bool GetNextSetOfPoints()
        {
            if (directionForward)
                currentPointIndex += NumPointsPerCurve;
            else
                currentPointIndex -= NumPointsPerCurve;

            // Past the last curve with Repeat on, the index wraps to the start. With
            // numTimesToRepeat 3, wraps happen while numTimesRepeated is 0 or 1, giving three
            // passes before finished is set. Without Repeat, finished is set and the current curve
            // stays loaded.
            if (!ValidateCurrentPoint())
            {
                if (Repeat)
                {
                    if (numTimesToRepeat == -1 || (numTimesRepeated < numTimesToRepeat - 1))
                    {
                        if (directionForward)
                            currentPointIndex = 0;
                        else
                            currentPointIndex = points.Count - 1;

                        if (!ValidateCurrentPoint()) // If we don't have enough waypoints to form at least 1 curve.
                        {
                            finished = true;
                        } 
                        else
                        {
                            SetCurrentPoints();
                            SetCurrentDistance();

                            numTimesRepeated++;
                        }
                    }
                    else // Repeat a certain number of times
                    {
                        finished = true;
                    }
                }
                else // Don't repeat
                {
                    finished = true;
                }
            }
            else
            {
                //There are still more curves to iterate over
                SetCurrentPoints();
                SetCurrentDistance();
            }
            return finished;
        }

        /// <summary>
        /// Heading measured clockwise from straight up with Y pointing down: v = (0, -1) gives 0, v
        /// = (1, 0) gives π/2, and moving down gives π. Before any position has been produced, it
        /// compares against the curve position at the current time instead of prevPos.
        /// </summary>
        private float GetRotationInRadians(Vector2 prevPos, Vector2 nextPos)
        {
            Vector2 prevVec = prevPos;
            if (!isPrevPosSet)
                prevVec = GetNextCurvePosition(time, currentPoints);

            Vector2 v = nextPos - prevVec;
            return (float)Math.Atan2(v.X, -v.Y);
        }

        /// <summary>
        /// Speed-driven per-frame step. When time passes the end of a curve, the overshoot carries
        /// into the next one, so 1.02 becomes 0.02, and IsWaypointReached is true for that call
        /// only. Returns false only if the path had already finished before the call; the call that
        /// finishes it returns true with the previous position.
        /// </summary>
        public bool GetNextPositionRotation(float elapsedTime, ref Vector2 outPos, ref float angle)
        {
            if (finished)
            {
                return false;
            }

            if (currentPointIndex == -1)
            {
                if (directionForward)
                    currentPointIndex = 0;
                else
                    currentPointIndex = points.Count - 1;

                if (!ValidateCurrentPoint()) // If we don't have enough waypoints to form at least 1 curve.
                {
                    finished = true;
                    return false;
                }

                SetCurrentPoints();
                SetCurrentDistance();
            }

            //Increment along path / next curve, if end reached
            if (directionForward)
            {
                if (time >= 1)
                {
                    isWaypointReached = true;
                    time -= 1;
                    GetNextSetOfPoints();
                }
                else
                {
                    isWaypointReached = false;
                }
            }
            else
            {
                if (time <= 0)
                {
                    isWaypointReached = true;
                    time += 1;
                    GetNextSetOfPoints();
                }
                else
                {
                    isWaypointReached = false;
                }
            }


            if (!finished)
            {
                CalculateStepCountAndSize(elapsedTime);
                IncrementTime();
                nextPos = GetNextCurvePosition(time, currentPoints);
            }

            outPos = nextPos;
            angle = GetRotationInRadians(prevPos, nextPos);

            isPrevPosSet = true;
            prevPos = nextPos;

            return true;
        }

        /// <summary>
        /// Curve 1 with four points per curve gives index 4 going forward, or 7 going backward. The
        /// curve is loaded at once when its waypoints exist.
        /// </summary>
        public int CurrentCurveNumber
        {
            set
            {
                if (directionForward)
                    currentPointIndex = value * NumPointsPerCurve;
                else 
                    currentPointIndex = value * NumPointsPerCurve + (NumPointsPerCurve - 1);
                
                if (ValidateCurrentPoint())
                    SetCurrentPoints();             
            }
        }

        /// <summary>
        /// Evaluates t directly and leaves the time field alone. curveNumber is applied only while
        /// the index is -1, so later calls stay on the first chosen curve until ResetPosition.
        /// </summary>
        public bool GetNextPositionRotationForTime(float t, int curveNumber, ref Vector2 outPos, ref float angle)
        {
            if (finished)
            {
                return false;
            }

            if (currentPointIndex == -1)
            {
                CurrentCurveNumber = curveNumber;

                if (!ValidateCurrentPoint()) // If we don't have enough waypoints to form at least 1 curve.
                {
                    finished = true;
                    return false;
                }

                SetCurrentPoints();
                SetCurrentDistance();
            }

            if (!finished)
            {
                nextPos = GetNextCurvePosition(t, currentPoints);
            }

            outPos = nextPos;
            angle = GetRotationInRadians(prevPos, nextPos);

            isPrevPosSet = true;
            prevPos = nextPos;

            return true;
        }

        /// <summary>
        /// Handles curve ends like GetNextPositionRotation, but time moves by Increment after
        /// evaluating, so the first call returns the position at the starting parameter.
        /// </summary>
        public bool GetNextPositionRotationForTime(ref Vector2 outPos, ref float angle)
        {
            if (finished)
            {
                return false;
            }

            if (currentPointIndex == -1)
            {
                if (directionForward)
                    currentPointIndex = 0;
                else
                    currentPointIndex = points.Count - 1;

                if (!ValidateCurrentPoint()) // If we don't have enough waypoints to form at least 1 curve.
                {
                    finished = true;
                    return false;
                }

                SetCurrentPoints();
                SetCurrentDistance();

                
            }

            //Increment along path / next curve, if end reached
            if (directionForward)
            {
                if (time >= 1)
                {
                    isWaypointReached = true;
                    time -= 1;
                    GetNextSetOfPoints();
                }
                else
                {
                    isWaypointReached = false;
                }
            }
            else
            {
                if (time <= 0)
                {
                    isWaypointReached = true;
                    time += 1;
                    GetNextSetOfPoints();
                }
                else
                {
                    isWaypointReached = false;
                }

            }


            if (!finished)
            {
                nextPos = GetNextCurvePosition(time, currentPoints);
            }


            outPos = nextPos;
            angle = GetRotationInRadians(prevPos, nextPos);

            isPrevPosSet = true;
            prevPos = nextPos;

            time += directionForward ? increment : -increment;

            return true;
        }

        /// <summary>
        /// Keeps waypoints, sampled lengths and settings; the -1 index makes the next call reload
        /// the starting curve, and the repeat count starts over.
        /// </summary>
        public void ResetPosition()
        {
            finished = false;
            currentPointIndex = -1;
            if (!directionForward)
                time = 1.0f;
            else
                time = 0.0f;
            numTimesRepeated = 0;

            isPrevPosSet = false;
        }

        /// <summary>
        /// Subclasses override this with the curve formula; the base version returns Vector2.Zero.
        /// </summary>
        protected virtual Vector2 GetNextCurvePosition(float time, List<Vector2> currentPoints)
        {
            return Vector2.Zero;
        }
       
    }
}

/*
 * Supplies its CurveMoveController base with a curve size of three points and a quadratic Bézier
 * evaluation of those points.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace BezierCurves
{
    class QuadBezierCurveController : CurveMoveController
    {
        private const int NUM_POINTS = 3;

        public QuadBezierCurveController()
            : base()
        {

        }

        public QuadBezierCurveController(float speed, bool repeat)
            : base(speed, repeat)
        {

        }

        public QuadBezierCurveController(float speed, bool repeat, Vector2 startingPoint, bool directionForward)
            : base(speed, repeat, startingPoint, directionForward)
        {

        }

        protected override int NumPointsPerCurve
        {
            get
            {
                return NUM_POINTS;
            }
        }

        protected override Vector2 GetNextCurvePosition(float time, List<Vector2> currentPoints)
        {
            base.GetNextCurvePosition(time, currentPoints);
            // The base call's result is discarded; the value returned is the quadratic curve over
            // the first three entries of currentPoints.
            return QuadBezierCurve(currentPoints[0], currentPoints[1], currentPoints[2], time);
        }

        Vector2 QuadBezierCurve(Vector2 position1, Vector2 position2, Vector2 position3, float t)
        {
            // The weights (1-t)², 2t(1-t) and t² sum to 1. t = 0 gives position1 and t = 1 gives
            // position3. t = 0.5 gives 0.25·p1 + 0.5·p2 + 0.25·p3, so the middle point pulls the
            // path toward it without lying on it.
            return (1 - t) * (1 - t) * position1 + 2 * t * (1 - t) * position2 + t * t * position3;
        }
    }
}

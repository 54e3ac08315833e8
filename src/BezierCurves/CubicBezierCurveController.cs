/*
 * Supplies the cubic Bézier formula to the base mover, so each curve uses four consecutive
 * waypoints and curves do not share endpoints: eight waypoints make two curves.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace BezierCurves
{
    class CubicBezierCurveController : CurveMoveController
    {
        private const int NUM_POINTS = 4;
        public CubicBezierCurveController()
            : base()
        {

        }

        public CubicBezierCurveController(float speed, bool repeat)
            : base(speed, repeat)
        {

        }

        public CubicBezierCurveController(float speed, bool repeat, Vector2 startingPoint, bool directionForward)
            : base(speed, repeat, startingPoint, directionForward)
        {

        }

        protected override int NumPointsPerCurve
        {
            get { return NUM_POINTS; }
        }

        protected override Vector2 GetNextCurvePosition(float time, List<Vector2> currentPoints)
        {
            base.GetNextCurvePosition(time, currentPoints);
            return CubicBezierCurve(currentPoints[0], currentPoints[1], currentPoints[2], currentPoints[3], time);
        }

        /// <summary>
        /// At t = 0.5 the weights are 1/8, 3/8, 3/8 and 1/8, and at t = 0 or t = 1 the result is
        /// exactly the first or the fourth point.
        /// </summary>
        private Vector2 CubicBezierCurve(Vector2 point1, Vector2 point2, Vector2 point3, Vector2 point4, float t)
        {
            float u = 1 - t;
            float tt = t * t;
            float uu = u * u;
            float uuu = uu * u;
            float ttt = tt * t;

            Vector2 point = uuu * point1;
            point += 3 * uu * t * point2;
            point += 3 * u * tt * point3;
            point += ttt * point4;

            return point;
        }
    }
}

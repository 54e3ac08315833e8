/*
 * Moves an object along straight segments by using a linear Bezier curve with two control points
 * per curve, interpolating pos1 + (pos2 - pos1) * t. For example, from (0,0) to (10,4), t = 0.5
 * gives (5,2).
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace BezierCurves
{
	class LinearBezierCurveController: CurveMoveController
	{
		const int NUM_POINTS=2;

		public LinearBezierCurveController() { }
		public LinearBezierCurveController(float speed, bool repeat)
			: base(speed, repeat) { }
		public LinearBezierCurveController(float speed, bool repeat, Vector2 startingPoint, bool directionForward)
			: base(speed, repeat, startingPoint, directionForward) { }

		protected override int NumPointsPerCurve { get { return NUM_POINTS; } }


		protected override Vector2 GetNextCurvePosition(float time, List<Vector2> currentPoints)
		{
			base.GetNextCurvePosition(time, currentPoints);

			// Only the first two points of currentPoints are used, which matches NumPointsPerCurve
			// = 2.
			return LinearBezierCurve(currentPoints[0], currentPoints[1], time);
		}



		private Vector2 LinearBezierCurve(Vector2 pos1, Vector2 pos2, float t)
		{
			return pos1 + (pos2 - pos1) * t;
		}
	}
}

/*
 * Provides a static linear rescaling helper.
 */
namespace FannyGranny
{
    class Util
    {
        /// <summary>
        /// Scale x which has range min - max into a new range a - b.
        /// </summary>
        public static float ScaleToRange(float x, float min, float max, float a, float b)
        {
            // Example: 5 in 0–10 mapped to 100–200 gives 150; values outside min–max extrapolate
            // along the same line.
            return ((b - a) * (x - min) / (max - min)) + a;
        }
    }
}

using System;

namespace BoardKings.Utils
{
    public static class MathUtils
    {
        /// <summary>
        /// Converts to int, clamping values beyond the int range instead of overflowing.
        /// </summary>
        public static int SafeConvertToInt(this long value)
        {
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value));
        }

        public static bool ApproximatelyEquals(this float a, float b, float tolerance)
        {
            return Math.Abs(a - b) <= tolerance;
        }
    }
}

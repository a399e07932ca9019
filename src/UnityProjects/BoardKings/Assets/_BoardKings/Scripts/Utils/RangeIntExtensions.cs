/*
 * Treats Unity's RangeInt as the half-open interval from start to end, where a zero length
 * contains nothing.
 */
using UnityEngine;

namespace BoardKings.Utils
{
    public static class RangeIntExtensions
    {
        public static bool IsEmpty(this RangeInt range)
        {
            return range.length == 0;
        }

        public static bool Contains(this RangeInt range, int value)
        {
            if (range.IsEmpty())
            {
                return false;
            }
            
            // Example: start 3 with length 2 contains 3 and 4 but not 5.
            return range.start <= value && value < range.end;
        }
    }
}

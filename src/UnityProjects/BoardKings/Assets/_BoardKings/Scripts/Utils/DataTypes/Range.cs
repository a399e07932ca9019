/*
 * A serializable float interval with containment tests. The start is always inclusive, and the end
 * is inclusive by default.
 */
using System;

namespace Utils
{
    [Serializable]
    public class Range
    {
        public float StartValue;
        public float EndValue;

        public bool Contains(int value, bool inclusive = true)
        {
            if (inclusive)
            {
                // The int overload truncates both bounds toward zero first, so a StartValue of 1.7
                // and an EndValue of 4.9 behave as 1 to 4.
                return (int) StartValue <= value && (int) EndValue >= value;
            }

            return (int) StartValue <= value && (int) EndValue > value;
        }

        public bool Contains(float value, bool inclusive = true)
        {
            if (inclusive)
            {
                return StartValue <= value && EndValue >= value;
            }

            return StartValue <= value && EndValue > value;
        }
    }
}

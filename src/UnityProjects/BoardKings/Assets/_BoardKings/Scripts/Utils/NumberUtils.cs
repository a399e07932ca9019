using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Utils
{
    public static class NumberUtils
    {
        public const long QUADRILLION = 1000000000000000;
        public const long TRILLION = 1000000000000;
        public const long BILLION = 1000000000;
        public const long MILLION = 1000000;
        public const long THOUSAND = 1000;

        public const string THOUSAND_NAME = "THOUSAND";
        public const string MILLION_NAME = "MILLION";
        public const string BILLION_NAME = "BILLION";
        public const string TRILLION_NAME = "TRILLION";
        public const string QUADRILLION_NAME = "QUADRILLION";

        public const string THOUSAND_SUFFIX = "K";
        public const string MILLION_SUFFIX = "M";
        public const string BILLION_SUFFIX = "B";
        public const string TRILLION_SUFFIX = "T";
        public const string QUADRILLION_SUFFIX = "Q";

        public const string THOUSAND_COLOR_HEX = "#904819";
        public const string MILLION_COLOR_HEX = "#904819";
        public const string BILLION_COLOR_HEX = "#4498FF";
        public const string TRILLION_COLOR_HEX = "#00C5AE";
        public const string QUADRILLION_COLOR_HEX = "#B034FF";
        
        public const NumberDescriptionType MIN_NUMERIC_SCALE_FOR_HIGH_NUMBER = NumberDescriptionType.Billion;

        /// <summary>
        /// Converts number into description type, if the number should have suffix attached to it
        /// </summary>
        /// <param name="num">Number to be converted into the descriptor</param>
        /// <returns>Number descriptor</returns>
        public static NumberDescriptionType DescriptionTypeForNumber(long num)
        {
            if (num >= QUADRILLION)
            {
                return NumberDescriptionType.QuadDrillion;
            }

            if (num >= TRILLION)
            {
                return NumberDescriptionType.Trillion;
            }
            
            if (num >= BILLION)
            {
                return NumberDescriptionType.Billion;
            }

            if (num >= MILLION)
            {
                return NumberDescriptionType.Million;
            }

            if (num > THOUSAND)
            {
                return NumberDescriptionType.Thousand;
            }

            return NumberDescriptionType.None;
        }

        /// <summary>
        /// Parses the long from string or provides default value if fails
        /// </summary>
        /// <param name="str">Long string value</param>
        /// <param name="defaultValue">Value to be returned if the string cannot be converted</param>
        /// <returns>Parsed long value or provided default one if it fails</returns>
        public static long? LongOrDefaultValue(this string str, long? defaultValue = null)
        {
            if (str.IsNullOrEmpty())
            {
                return defaultValue;
            }

            long value = 0;

            return long.TryParse(str, out value) ? value : defaultValue;
        }
        
        /// <summary>
        /// Parses the int from string or provides default value if fails
        /// </summary>
        /// <param name="str">Int string value</param>
        /// <param name="defaultValue">Value to be returned if the string cannot be converted</param>
        /// <returns>Parsed int value or provided default one if it fails</returns>
        public static int? IntOrDefaultValue(this string str, int? defaultValue = null)
        {
            if (str.IsNullOrEmpty())
            {
                return defaultValue;
            }

            int value = 0;

            return int.TryParse(str, out value) ? value : defaultValue;
        }

        public static int[] ShuffledNumbersInRange(int startNumber, int endNumber)
        {
            int range = endNumber - startNumber;
            int[] ints = new int[range];

            for (int i = 0; i < range; i++)
            {
                ints[i] = startNumber + i;
            }

            ints.ShuffleList();

            return ints;
        }
    }
}

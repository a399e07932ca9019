/*
 * Maps each NumberDescriptionType to a numeric scale, a short suffix, a display name and an
 * optional color, all taken from NumberUtils constants. None and any value not listed fall back to
 * a scale of 1, an empty string, or the caller's color, so the result is usable without checking
 * the type first. TextUtils combines these with NumberUtils.DescriptionTypeForNumber to format and
 * tint displayed numbers.
 */
using UnityEngine;

namespace BoardKings.Utils
{
    public static class NumberDescriptionTypeExtensions
    {
        /// <summary>
        /// Converts number descriptor to described numeric scale (eg NumberDescriptionType.Million - 1000000)
        /// </summary>
        /// <param name="numberDescriptionType">Number descriptor</param>
        /// <returns>Described numeric scale</returns>
        public static long DescribedNumericScale(this NumberDescriptionType numberDescriptionType)
        {
            // Suffix, Name and NumberColor switch over the same values, so a new enum value needs
            // a case in each method or it silently takes the default branch.
            switch (numberDescriptionType)
            {
                case NumberDescriptionType.None:
                    return 1;
                case NumberDescriptionType.Thousand:
                    return NumberUtils.THOUSAND;
                case NumberDescriptionType.Million:
                    return NumberUtils.MILLION;
                case NumberDescriptionType.Billion:
                    return NumberUtils.BILLION;
                case NumberDescriptionType.Trillion:
                    return NumberUtils.TRILLION;
                case NumberDescriptionType.QuadDrillion:
                    return NumberUtils.QUADRILLION;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Gets the suffix that should be added at the end of the number to further describe it
        /// </summary>
        /// <param name="numberDescriptionType">Number descriptor</param>
        /// <returns>Suffix for the provided descriptor</returns>
        public static string Suffix(this NumberDescriptionType numberDescriptionType)
        {
            switch (numberDescriptionType)
            {
                case NumberDescriptionType.None:
                    return string.Empty;
                case NumberDescriptionType.Thousand:
                    return NumberUtils.THOUSAND_SUFFIX;
                case NumberDescriptionType.Million:
                    return NumberUtils.MILLION_SUFFIX;
                case NumberDescriptionType.Billion:
                    return NumberUtils.BILLION_SUFFIX;
                case NumberDescriptionType.Trillion:
                    return NumberUtils.TRILLION_SUFFIX;
                case NumberDescriptionType.QuadDrillion:
                    return NumberUtils.QUADRILLION_SUFFIX;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the descriptive name of the number
        /// </summary>
        /// <param name="numberDescriptionType">Number descriptor</param>
        /// <returns>Descriptive name of the number</returns>
        public static string Name(this NumberDescriptionType numberDescriptionType)
        {
            switch (numberDescriptionType)
            {
                case NumberDescriptionType.None:
                    return string.Empty;
                case NumberDescriptionType.Thousand:
                    return NumberUtils.THOUSAND_NAME;
                case NumberDescriptionType.Million:
                    return NumberUtils.MILLION_NAME;
                case NumberDescriptionType.Billion:
                    return NumberUtils.BILLION_NAME;
                case NumberDescriptionType.Trillion:
                    return NumberUtils.TRILLION_NAME;
                case NumberDescriptionType.QuadDrillion:
                    return NumberUtils.QUADRILLION_NAME;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only Billion and larger are tinted, with colors parsed from HTML hex strings. None,
        /// Thousand and Million return defaultColor unchanged.
        /// </summary>
        public static Color NumberColor(this NumberDescriptionType numberDescriptionType, Color defaultColor)
        {
            Color uiColor = defaultColor;

            switch (numberDescriptionType)
            {
                case NumberDescriptionType.None:
                case NumberDescriptionType.Thousand:
                case NumberDescriptionType.Million:
                    //do nothing, won't be colored.
                    break;
                case NumberDescriptionType.Billion:
                    // Because uiColor is an out argument, it is overwritten here whether or not
                    // the hex string parses.
                    ColorUtility.TryParseHtmlString(NumberUtils.BILLION_COLOR_HEX, out uiColor);
                    break;
                case NumberDescriptionType.Trillion:
                    ColorUtility.TryParseHtmlString(NumberUtils.TRILLION_COLOR_HEX, out uiColor);
                    break;
                case NumberDescriptionType.QuadDrillion:
                    ColorUtility.TryParseHtmlString(NumberUtils.QUADRILLION_COLOR_HEX, out uiColor);
                    break;
                default:
                    break;
            }

            return uiColor;
        }
    }
}

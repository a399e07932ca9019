using System;
using System.Globalization;

namespace BoardKings.Utils
{
    /// <summary>
    /// Formats amounts and times for display: "1,234,567", "1.23M", "+500", "02:05:09".
    /// </summary>
    public static class StringFormattingUtils
    {
        private const string ADDITION_FORMAT = "+{0}";
        private const string POST_ADDITION_FORMAT = "{0}+";

        public static string GetCommaCurrency(this long amount)
        {
            return amount.ToString("#,0", CultureInfo.InvariantCulture);
        }

        public static string GetCommaCurrency(this int amount)
        {
            return GetCommaCurrency((long)amount);
        }

        /// <summary>
        /// The amount on the smallest scale (from minDescriptionType up) whose whole part has at most maxLength digits,
        /// with the decimals that still fit in maxLength digits (cut, not rounded).
        /// </summary>
        public static string GetShortFormatCash(this long amount, int maxLength = 3, bool withSuffix = true, NumberDescriptionType minDescriptionType = NumberDescriptionType.Thousand)
        {
            NumberDescriptionType ownType = NumberUtils.DescriptionTypeForNumber(Math.Abs(amount));
            NumberDescriptionType type = ownType < minDescriptionType ? ownType : minDescriptionType;

            while (type < NumberDescriptionType.QuadDrillion && Math.Abs(amount) / type.DescribedNumericScale() >= Pow10(maxLength))
            {
                type++;
            }

            return FormatOnScale(amount, type, maxLength, withSuffix);
        }

        public static string GetShortFormatCash(this int amount, int maxLength = 3, bool withSuffix = true, NumberDescriptionType minDescriptionType = NumberDescriptionType.Thousand)
        {
            return GetShortFormatCash((long)amount, maxLength, withSuffix, minDescriptionType);
        }

        /// <summary>
        /// Coins (large amounts) in the comma/short format, the other currencies in full with commas.
        /// </summary>
        public static string GetTypedCommaCurrency(this long amount, BoardKings.Economy.PurchaseItemType type)
        {
            return type == BoardKings.Economy.PurchaseItemType.Keys ? GetCommaShortFormatCash(amount) : GetCommaCurrency(amount);
        }

        public static string GetTypedCommaCurrency(this int amount, BoardKings.Economy.PurchaseItemType type)
        {
            return GetTypedCommaCurrency((long)amount, type);
        }

        /// <summary>
        /// Comma format up to maxCommaAmount, short format above it.
        /// </summary>
        public static string GetCommaShortFormatCash(this long amount, long maxCommaAmount = 9999L, int maxLength = 3)
        {
            return Math.Abs(amount) <= maxCommaAmount ? GetCommaCurrency(amount) : GetShortFormatCash(amount, maxLength);
        }

        public static string GetCommaShortFormatCash(this int amount, long maxCommaAmount = 9999L, int maxLength = 3)
        {
            return GetCommaShortFormatCash((long)amount, maxCommaAmount, maxLength);
        }

        /// <summary>
        /// The amount on its own scale with three digits and the scale's suffix ("12.3K", "1.23B"); below a thousand in full.
        /// </summary>
        public static string GetShortSuffixedNumberDisplay(this long amount)
        {
            NumberDescriptionType type = NumberUtils.DescriptionTypeForNumber(Math.Abs(amount));
            return type == NumberDescriptionType.None ? GetCommaCurrency(amount) : FormatOnScale(amount, type, 3, true);
        }

        public static string GetShortSuffixedNumberDisplay(this int amount)
        {
            return GetShortSuffixedNumberDisplay((long)amount);
        }

        /// <summary>
        /// The number as the display type asks (Short: three digits on its own scale, the scale's suffix if withSuffix; without
        /// the suffix, whose caller shows the scale as an image from a billion, below a billion in full with commas).
        /// </summary>
        public static string GetNumberDisplay(long number, NumberDisplayType numberDisplayType, bool withSuffix = false)
        {
            NumberDescriptionType type = NumberUtils.DescriptionTypeForNumber(Math.Abs(number));
            return type == NumberDescriptionType.None || (!withSuffix && type < NumberDescriptionType.Billion) ? GetCommaCurrency(number) : FormatOnScale(number, type, 3, withSuffix);
        }

        public static string GetAdditionCurrencyText(this string amountText)
        {
            return string.Format(ADDITION_FORMAT, amountText);
        }

        public static string GetAdditionCurrencyText(this long amount)
        {
            return GetAdditionCurrencyText(GetCommaCurrency(amount));
        }

        public static string GetAdditionCurrencyText(this int amount)
        {
            return GetAdditionCurrencyText((long)amount);
        }

        /// <summary>
        /// The amount with commas and a plus before it ("+1,500").
        /// </summary>
        public static string GetAdditionCommaCurrencyText(this long amount)
        {
            return GetAdditionCurrencyText(GetCommaCurrency(amount));
        }

        /// <summary>
        /// The percentage with its sign ("25%").
        /// </summary>
        public static string GetPercentageText(this int percentage)
        {
            return percentage.ToString(CultureInfo.InvariantCulture) + "%";
        }

        /// <summary>
        /// The amount with the plus after it ("1,500+").
        /// </summary>
        public static string GetPostAdditionCurrencyText(this long amount)
        {
            return string.Format(POST_ADDITION_FORMAT, GetCommaShortFormatCash(amount));
        }

        /// <summary>
        /// "hh:mm:ss" (hours may pass 24), or "Nd hh:mm:ss" when showDays and a day or more is left;
        /// collapseWhenEmpty (or hoursDisplayed false) leaves out the hours while they are zero ("mm:ss").
        /// </summary>
        public static string ToTimerDisplayFormat(this TimeSpan time, bool showDays = false, bool collapseWhenEmpty = false, bool hoursDisplayed = true)
        {
            if (time < TimeSpan.Zero)
            {
                time = TimeSpan.Zero;
            }

            if (showDays && time.Days > 0)
            {
                return string.Format("{0}d {1:D2}:{2:D2}:{3:D2}", time.Days, time.Hours, time.Minutes, time.Seconds);
            }

            if ((collapseWhenEmpty || !hoursDisplayed) && (int)time.TotalHours == 0)
            {
                return string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
            }

            return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// "N DAYS" while a day or more is left, else the timer format.
        /// </summary>
        public static string DaysFromSecondsToDisplayFormat(int seconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(seconds);
            if (time.Days < 1)
            {
                return ToTimerDisplayFormat(time);
            }

            return time.Days + (time.Days == 1 ? " DAY" : " DAYS");
        }

        /// <summary>
        /// The timer format while under a day is left, else "N DAYS".
        /// </summary>
        public static string ToTimerUnderADayDisplayFormat(this TimeSpan time)
        {
            return DaysFromSecondsToDisplayFormat((int)time.TotalSeconds);
        }

        public static string HoursFromMinutesToDisplayFormat(int minutes)
        {
            int hours = minutes / 60;
            int restMinutes = minutes % 60;

            if (hours == 0)
            {
                return restMinutes + (restMinutes == 1 ? " MINUTE" : " MINUTES");
            }

            string hoursText = hours + (hours == 1 ? " HOUR" : " HOURS");
            return restMinutes == 0 ? hoursText : hoursText + " " + restMinutes + " MIN";
        }

        private static string FormatOnScale(long amount, NumberDescriptionType type, int maxLength, bool withSuffix)
        {
            long scale = type.DescribedNumericScale();
            long whole = Math.Abs(amount) / scale;
            int decimals = type == NumberDescriptionType.None ? 0 : Math.Max(0, maxLength - whole.ToString(CultureInfo.InvariantCulture).Length);
            long decimalScale = Pow10(decimals);
            long fraction = (long)((decimal)(Math.Abs(amount) % scale) * decimalScale / scale);

            string text = whole.ToString(CultureInfo.InvariantCulture);
            if (fraction > 0)
            {
                text += "." + fraction.ToString(CultureInfo.InvariantCulture).PadLeft(decimals, '0').TrimEnd('0');
            }

            if (amount < 0)
            {
                text = "-" + text;
            }

            return withSuffix ? text + type.Suffix() : text;
        }

        private static long Pow10(int exponent)
        {
            long result = 1;
            for (int i = 0; i < exponent; i++)
            {
                result *= 10;
            }
            return result;
        }
    }
}

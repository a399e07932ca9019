/*
 * Rounds or truncates doubles and longs to a given count of significant digits, and gives the
 * English ordinal suffix for an integer.
 */
using System;

namespace BoardKings.Utils.Extensions
{
	public static class NumberTypeExtensions
	{
		public static double RoundToSignificantDigits(this double targetNumber, int digits)
		{
			if (Math.Abs(targetNumber) < double.Epsilon)
				return 0;
		
			// Dividing by the next power of ten puts the value in [0.1, 1), so rounding to digits
			// decimals keeps that many significant digits. For 12345 with 2 digits, 0.12 times
			// 100000 gives 12000. Math.Round sends midpoints to the even neighbour.
			var scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(targetNumber))) + 1);
			return scale * Math.Round(targetNumber / scale, digits);
		}

		public static double TruncateToSignificantDigits(this double targetNumber, int digits)
		{
			if (Math.Abs(targetNumber) < double.Epsilon)
				return 0;
					
			// Truncation goes toward zero: 12345 or -12345 with 2 digits is divided by 1000,
			// giving 12000 or -12000.
			var scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(targetNumber))) + 1 - digits);
			return scale * Math.Truncate(targetNumber / scale);
		}

		public static long RoundToSignificantDigits(this long targetNumber, int digits)
		{
			if (targetNumber == 0)
				return 0;

			var scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(targetNumber))) + 1);
			long result = (long) (scale * Math.Round(targetNumber / scale, digits));
			return result;
		}

		public static long TruncateToSignificantDigits(this long targetNumber, int digits)
		{
			if (targetNumber == 0)
				return 0;

			var scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(targetNumber))) + 1 - digits);
			long result = (long) (scale * Math.Truncate(targetNumber / scale));
			return result;
		}

		/// <summary>
		/// Endings 11, 12 and 13 are checked first, so 112 gets "th" while 22 gets "nd".
		/// </summary>
		public static string OrdinalNumberSuffix(this int number)
		{
			if (number.ToString().EndsWith("11"))
				return "th";

			if (number.ToString().EndsWith("12"))
				return "th";

			if (number.ToString().EndsWith("13"))
				return "th";

			if (number.ToString().EndsWith("1"))
				return "st";

			if (number.ToString().EndsWith("2"))
				return "nd";

			if (number.ToString().EndsWith("3"))
				return "rd";

			return "th";
		}
	}
}

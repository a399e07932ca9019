/*
 * Converts between DateTime and milliseconds since the Unix epoch by tick arithmetic that ignores
 * DateTimeKind; the current time comes from UtcNow.
 */
using System;

namespace BoardKings.Utils
{
	public static class DateTimeExtensions
	{
		/// <summary>
		/// Throws for times before the epoch. Sub-millisecond ticks are truncated, so the epoch
		/// plus 1.5 ms gives 1.
		/// </summary>
		public static long ToUnixMs(this DateTime dateTime)
		{
			if (dateTime.CompareTo(DateTimeUtils.UnixEpoch) < 0)
			{
				throw new ArgumentException("DateTime value may not be before the epoch", "dateTime");
			}

			long unixTimestampInMs = (dateTime.Ticks - DateTimeUtils.UnixEpoch.Ticks) / TimeSpan.TicksPerMillisecond;

			return unixTimestampInMs;
		}
	}

	public static class DateTimeUtils
	{
		public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1);

		public static DateTime UnixMsToDateTime(long unixMs)
		{
			DateTime dateTime = new DateTime(unixMs * TimeSpan.TicksPerMillisecond + UnixEpoch.Ticks);
			return dateTime;
		}

		public static long CurrentUnixMs()
		{
			return DateTime.UtcNow.ToUnixMs();
		}
	}
}

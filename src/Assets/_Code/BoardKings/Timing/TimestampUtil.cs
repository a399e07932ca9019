/*
 * Converts between UTC DateTime values and Unix timestamps counted from the epoch, either in
 * 100-nanosecond ticks or in seconds. It also measures how far a tick timestamp lies ahead of the
 * device clock or of the server clock. Every conversion goes through ticks, and the seconds forms
 * divide or multiply by TicksPerSecond.
 */
using System;

namespace BoardKings.Timing
{
    /// <summary>
    /// Unix timestamps (since 1970-01-01 UTC) in ticks or seconds, as the server sends them.
    /// </summary>
    public static class TimestampUtil
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long GetUnixTimestampInTicksFromUtcDateTime(DateTime utcDateTime)
        {
            // The caller must pass a UTC value, because the Kind is neither checked nor converted.
            return utcDateTime.Ticks - UnixEpoch.Ticks;
        }

        public static double GetUnixTimestampInSecondsFromUtcDateTime(DateTime utcDateTime)
        {
            return GetSecondsFromTicks(GetUnixTimestampInTicksFromUtcDateTime(utcDateTime));
        }

        public static DateTime GetUtcDateTimeFromUnixTimestampInSeconds(double seconds)
        {
            return UnixEpoch.AddTicks(GetTicksFromSeconds(seconds));
        }

        public static DateTime GetUtcDateTimeFromUnixTimestampInTicks(long ticks)
        {
            return UnixEpoch.AddTicks(ticks);
        }

        public static long GetCurrentTimestampInTicks()
        {
            return GetUnixTimestampInTicksFromUtcDateTime(DateTime.UtcNow);
        }

        public static double GetCurrentTimestampInSeconds()
        {
            return GetSecondsFromTicks(GetCurrentTimestampInTicks());
        }

        public static double GetSecondsFromTicks(long ticks)
        {
            // The division is done in double, so fractions are kept: 15,000,000 ticks gives 1.5 s.
            return (double)ticks / TimeSpan.TicksPerSecond;
        }

        public static long GetTicksFromSeconds(double seconds)
        {
            // The cast truncates toward zero, so any part smaller than one tick is dropped: 1.5 s
            // gives 15,000,000 ticks.
            return (long)(seconds * TimeSpan.TicksPerSecond);
        }

        /// <summary>
        /// Positive when the timestamp lies ahead of the device clock, negative when it has already
        /// passed.
        /// </summary>
        public static TimeSpan GetTimeSpanBetweenNowAndTimestamp(this long timestampInTicks)
        {
            return TimeSpan.FromTicks(timestampInTicks - GetCurrentTimestampInTicks());
        }

        public static TimeSpan GetTimeSpanBetweenServerTimeAndParam(IServerTimeTranslator serverTimeTranslator, long timestampInTicks)
        {
            // Measures against server time instead of the device clock, so the server-minus-device
            // offset does not skew the result.
            long serverNow = GetUnixTimestampInTicksFromUtcDateTime(serverTimeTranslator.CurrentUtcServerTime);
            return TimeSpan.FromTicks(timestampInTicks - serverNow);
        }
    }
}

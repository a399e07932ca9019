using System;
using System.Collections.Generic;

namespace MideRel.Extensions {
  /// <summary>
  /// Helpers on dates and durations.
  /// </summary>
  public static class DateTimeExtensions {
    private static readonly DateTime PosixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Whole seconds from 1970-01-01 UTC to the time.
    /// </summary>
    public static long GetPosixTimestamp(this DateTime time) {
      return (long)(time.ToUniversalTime() - PosixEpoch).TotalSeconds;
    }

    /// <summary>
    /// A duration as its non-zero parts, e.g. "1d 2h", "1h 30m", "45s" ("0s" when empty).
    /// </summary>
    public static string ToTimeFormat(this TimeSpan time) {
      var parts = new List<string>();
      if(time.Days > 0) {
        parts.Add(time.Days + "d");
      }
      if(time.Hours > 0) {
        parts.Add(time.Hours + "h");
      }
      if(time.Minutes > 0) {
        parts.Add(time.Minutes + "m");
      }
      if(time.Seconds > 0 || parts.Count == 0) {
        parts.Add(Math.Max(0, time.Seconds) + "s");
      }
      return string.Join(" ", parts);
    }
  }
}

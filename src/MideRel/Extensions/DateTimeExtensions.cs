using System;

namespace MideRel.Extensions {
  public static class DateTimeExtensions {
    private static readonly DateTime PosixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Whole seconds from 1970-01-01 UTC to the time.
    /// </summary>
    public static long GetPosixTimestamp(this DateTime time) {
      return (long)(time.ToUniversalTime() - PosixEpoch).TotalSeconds;
    }
  }
}

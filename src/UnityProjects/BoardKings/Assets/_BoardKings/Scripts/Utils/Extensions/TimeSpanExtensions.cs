using System;

namespace BoardKings.Utils.Extensions
{
    public static class TimeSpanExtensions
    {
        // Not an extension method: StringFormattingUtils (BoardKings.Utils) holds the TimeSpan extension of this name
        public static string ToTimerDisplayFormat(TimeSpan time, bool showDays = false)
        {
            return StringFormattingUtils.ToTimerDisplayFormat(time, showDays);
        }
    }
}

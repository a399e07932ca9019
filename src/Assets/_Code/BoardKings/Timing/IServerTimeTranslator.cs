/*
 * Converts device UTC times to server UTC times once the server's current timestamp has been set.
 */
using System;

namespace BoardKings.Timing
{
    public interface IServerTimeTranslator
    {
        DateTime CurrentUtcServerTime { get; }

        void SetCurrentServerTimestamp(double serverTimestampInSeconds);

        DateTime UtcClientToServerTime(DateTime utcClientTime);
    }
}

using System;

namespace BoardKings.Timing
{
    /// <summary>
    /// Keeps the offset between the server's clock (given at login) and the device's clock.
    /// </summary>
    public class ServerTimeTranslator : IServerTimeTranslator
    {
        private TimeSpan _serverMinusClient = TimeSpan.Zero;

        public DateTime CurrentUtcServerTime
        {
            get { return UtcClientToServerTime(DateTime.UtcNow); }
        }

        public void SetCurrentServerTimestamp(double serverTimestampInSeconds)
        {
            DateTime serverNow = TimestampUtil.GetUtcDateTimeFromUnixTimestampInSeconds(serverTimestampInSeconds);
            _serverMinusClient = serverNow - DateTime.UtcNow;
        }

        public DateTime UtcClientToServerTime(DateTime utcClientTime)
        {
            return utcClientTime + _serverMinusClient;
        }
    }
}

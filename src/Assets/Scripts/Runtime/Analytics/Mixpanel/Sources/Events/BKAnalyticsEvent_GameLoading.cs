/*
 * Session analytics event named Game_loading that carries the time-to-login value supplied by the
 * caller.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventGameLoading : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventGameLoading(int timeToLogin) : base("Game_loading")
        {
            TimeToLogin = timeToLogin;
        }

        public int TimeToLogin { get; private set; }
    }
}

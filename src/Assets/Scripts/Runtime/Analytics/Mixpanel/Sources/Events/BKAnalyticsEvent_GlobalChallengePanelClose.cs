/*
 * Session event with no payload fields. Its name defaults to Challenge_Leaderboard, but a caller
 * may pass any other event name.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventGlobalChallengePanelClose : BaseBKAnalyticsSessionEvent
    {
        private const string GLOBAL_CHALLENGE_ANALYTICS_EVENT_NAME = "Challenge_Leaderboard";

        public BKAnalyticsEventGlobalChallengePanelClose(string eventName = GLOBAL_CHALLENGE_ANALYTICS_EVENT_NAME) : base(eventName)
        {
        }
    }
}

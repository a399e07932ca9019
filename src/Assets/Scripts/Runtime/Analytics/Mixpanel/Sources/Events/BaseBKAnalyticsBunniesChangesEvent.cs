/*
 * Shared base for the bunny add and remove events. It stores the enum name of the bunny type and
 * forwards the subclass's event name to the session event base.
 */
namespace BoardKings.Analytics.Events
{
    public class BaseBKAnalyticsBunniesChangedEvent : BaseBKAnalyticsSessionEvent
    {
        public enum ChangedBunnyType
        {
            ProgressionBunny,
            FriendshipBunny
        }

        public string BunnyType;

        public BaseBKAnalyticsBunniesChangedEvent(ChangedBunnyType bunnyType, string eventName)
            : base(eventName)
        {
            BunnyType = bunnyType.ToString();
        }
    }
}

/*
 * Builds the Invite_Open event, naming the source that opened the invite screen.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventInviteOpen : BaseBKAnalyticsSessionEvent
    {
        public string InviteTrigger { get; private set; }

        public BKAnalyticsEventInviteOpen(FacebookInviteSourceType sourceType) : base("Invite_Open")
        {
            InviteTrigger = sourceType.ToString();
        }
    }
}

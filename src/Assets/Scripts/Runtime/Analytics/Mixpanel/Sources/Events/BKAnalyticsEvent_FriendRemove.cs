/*
 * Session analytics event named Friend_Remove that carries the remote user ID passed to its
 * constructor.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventFriendRemoved : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventFriendRemoved(string remoteUserID) : base("Friend_Remove")
        {
            RemoteUserID = remoteUserID;
        }

        public string RemoteUserID { get; private set; }
    }
}

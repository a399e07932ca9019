/*
 * Session analytics event named Friend_Approved that carries the remote user ID passed to its
 * constructor.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventFriendApproved : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventFriendApproved(string remoteUserID) : base("Friend_Approved")
        {
            RemoteUserID = remoteUserID;
        }

        public string RemoteUserID { get; private set; }
    }
}

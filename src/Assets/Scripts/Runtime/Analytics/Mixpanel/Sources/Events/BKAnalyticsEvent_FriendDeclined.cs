/*
 * Session analytics event named Friend_Declined that carries the remote user ID passed to its
 * constructor.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventFriendDeclined : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventFriendDeclined(string remoteUserID) : base("Friend_Declined")
        {
            RemoteUserID = remoteUserID;
        }

        public string RemoteUserID { get; private set; }
    }
}

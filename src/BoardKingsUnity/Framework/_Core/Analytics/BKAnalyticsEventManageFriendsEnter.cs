
/*
 * Builds the ManageFriends_Screen_Open analytics event. It records the trigger as the
 * ManageFriendsTriggeredBy member name, along with the pending request count and the total friend
 * count.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventManageFriendsEnter : BaseBKAnalyticsSessionEvent
    {

        public BKAnalyticsEventManageFriendsEnter(ManageFriendsTriggeredBy triggeredBy,int pendingRequests,int totalFriends)
            :base("ManageFriends_Screen_Open")
        {
            TriggeredBy = triggeredBy.ToString();
            PendingRequests = pendingRequests;
            TotalFriends = totalFriends;
        }

        public string TriggeredBy { get; private set; }
        /// <summary>
        /// Marks 0 as the default, so a serializer that ignores defaults can omit a request count
        /// of zero.
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        public int PendingRequests { get; private set; }
        public int TotalFriends { get; private set; }
    }

}

/*
 * Builds the ManageFriends_Screen_Close analytics event from the total friends, pending requests
 * and pending claims, each passed to the constructor and stored read-only.
 */
namespace BoardKings.Analytics.Events
{
    
    public class BKAnalyticsEventManageFriendsExit : BaseBKAnalyticsSessionEvent
    {
        public enum TriggeredByType
        {
            Main,
            Invite
        }

        public BKAnalyticsEventManageFriendsExit(int totalFriends, int pendingRequests, int pendingClaims)
            :base("ManageFriends_Screen_Close")
        {
            TotalFriends = totalFriends;
            PendingRequests = pendingRequests;
            PendingClaims = pendingClaims;
        }

        public int TotalFriends { get; private set; }
        /// <summary>
        /// Pending requests and claims default to 0, which lets a serializer configured to skip
        /// defaults leave them out when they are zero.
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        public int PendingRequests { get; private set; }
        [System.ComponentModel.DefaultValue(0)]
        public int PendingClaims { get; private set; }
    }
}

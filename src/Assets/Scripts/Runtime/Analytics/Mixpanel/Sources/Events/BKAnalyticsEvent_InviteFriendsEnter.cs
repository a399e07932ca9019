/*
 * Session event named InviteFriends_Main_Screen_Open that captures the invite-friends screen state
 * when the screen opens. It records the trigger source name, the counts of pending requests and
 * pending claims, the total number of friends, and optionally the next item to be earned.
 */
using System.ComponentModel;
using BoardKings.Economy;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventInviteFriendsEnter : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventInviteFriendsEnter(FacebookInviteSourceType triggerBy, 
                                                  int pendingRequests, 
                                                  int pendingClaims, 
                                                  int totalFriends,
                                                  PurchaseItemType? nextItemType,
                                                  long? nextItemAmount = null) : base("InviteFriends_Main_Screen_Open")
        {
            TriggeredBy = triggerBy.ToString();
            PendingRequests = pendingRequests;
            PendingClaims = pendingClaims;
            TotalFriends = totalFriends;
            // NextItemType and NextItemAmount are set only when a next item type is given;
            // otherwise both stay null. On a nullable that holds a value, ToString yields the enum
            // name, so a type given with no amount leaves only the amount null.
            if (nextItemType != null)
            {
                NextItemType = nextItemType.ToString();
                NextItemAmount = nextItemAmount;
            }
        }

        public string TriggeredBy { get; private set; }

        [DefaultValue(0)]
        public int PendingRequests { get; private set; }

        [DefaultValue(0)]
        public int PendingClaims { get; private set; }

        public int TotalFriends { get; private set; }
        public string NextItemType { get; private set; }
        public long? NextItemAmount { get; private set; }
    }
}

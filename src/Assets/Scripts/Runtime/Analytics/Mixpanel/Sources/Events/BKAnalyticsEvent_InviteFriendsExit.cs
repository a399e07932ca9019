/*
 * Session analytics event named InviteFriends_Screen_Close that carries the total friend count at
 * the moment of closing.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventInviteFriendsExit : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventInviteFriendsExit(int totalFriends) : base("InviteFriends_Screen_Close")
        {
            TotalFriends = totalFriends;
        }
        
        public int TotalFriends { get; private set; }
    }
}

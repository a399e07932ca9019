/*
 * Session event named InviteFriends_Clicked that records an invite link ID and the trigger source.
 * The trigger source is one of the five values of the nested enum, stored as its name string.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventInviteFriendClicked : BaseBKAnalyticsSessionEvent
    {
        public enum TriggeredByType
        {
            InviteFriendsScreen,
            ManageFriendsScreen,
            Travel,
            Leaderboard,
            OutOfRolls
        }

        public BKAnalyticsEventInviteFriendClicked(string linkId, TriggeredByType triggeredBy) : base("InviteFriends_Clicked")
        {
            LinkID = linkId;
            TriggeredBy = triggeredBy.ToString();
        }

        public string LinkID { get; private set; }

        public string TriggeredBy { get; private set; }
    }
}

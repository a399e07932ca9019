/*
 * Builds the Leaderboard event with the player's place in the friends, global and regional
 * leaderboards, copying each number unchanged. DefaultValue(0) marks zero as each field's default.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventLeaderboard : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(0)]
        public int UserPlaceInFriendsLeaderboard { get; private set; }

        [DefaultValue(0)]
        public int UserPlaceInGlobalLeaderboard { get; private set; }

        [DefaultValue(0)]
        public int UserPlaceInRegionalLeaderboard { get; private set; }

        public BKAnalyticsEventLeaderboard(int placeInFriendLeaderboard, int placeInGlobalLeaderboard,
            int placeInRegionalLeaderboard) : base("Leaderboard")
        {
            UserPlaceInFriendsLeaderboard = placeInFriendLeaderboard;
            UserPlaceInGlobalLeaderboard = placeInGlobalLeaderboard;
            UserPlaceInRegionalLeaderboard = placeInRegionalLeaderboard;
        }
    }
}

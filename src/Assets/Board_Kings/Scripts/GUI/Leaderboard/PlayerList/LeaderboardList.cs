/*
 * Pairs a player's data with the kind of row it fills in a leaderboard list.
 */
using BoardKings.Player;

namespace BoardKings.GUI.Leaderboard.PlayerList
{    
    public class LeaderboardListItemWrapper
    {
        public BasePlayer PlayerData;
        public LeaderboardListItemType ItemType;
    }
}

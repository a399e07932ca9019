/*
 * Holds the data for one leaderboard row. Player fields are read for Player rows, while tier data,
 * theme name and index are read for Tier rows.
 */
using BoardKings.Player;
using BoardKings.PlayerTrial.Data;

namespace BoardKings.GUI.Tournament
{
    public class TournamentLeaderboardItemData
    {
        public TournamentLeaderboardItemType ItemType { get; set; }
        public Player.LeaderboardPlayer PlayerData { get; set; }
        public LeaderboardPositionPrize<GiftingValuablesType> TierData { get; set; }
        public string ThemeName { get; set; }
        public bool IsCurrentPlayer { get; set; }
        /// <summary>
        /// Zero-based. It indexes the tier color arrays and is shown plus one.
        /// </summary>
        public int TierIndex { get; set; }
    }
}

/*
 * Describes one leaderboard row, either a tier header with prize data or a player entry.
 * TournamentLeaderboardItem reads only the fields that match ItemType.
 */
using BoardKings.Player;
using BoardKings.PlayerTrial.Data;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentLeaderboardItemData
    {
        #region Properties

        public TournamentLeaderboardItemType ItemType { get; set; }

        public LeaderboardPlayer PlayerData { get; set; }

        public LeaderboardPositionPrize<GiftingValuablesType> TierData { get; set; }

        public string ThemeName { get; set; }
        public StickerPackBadgeVisualData StickerPackVisualData { get; set; }

        public bool IsCurrentPlayer { get; set; }

        /// <summary>
        /// Zero-based; the row shows it as TierIndex + 1 and uses it to pick the crown colours.
        /// </summary>
        public int TierIndex { get; set; }

        #endregion
    }
}

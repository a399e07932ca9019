namespace BoardKings.GUI.Tournament
{
    /// <summary>
    /// Tournament leaderboard item type indicates which GUI item will be displayed for the specified tournament leaderboard model.
    /// </summary>
    public enum TournamentLeaderboardItemType
    {
        /// <summary>
        /// Item represents a tournament tier.
        /// </summary>
        Tier,

        /// <summary>
        /// Item represents a tournament player.
        /// </summary>
        Player
    }
}

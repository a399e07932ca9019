/*
 * Serializable leaderboard row styling: colors that set the current player apart from others, tier
 * colors, per-tier crown color arrays, and a no-prizes message edited in a multi-line box.
 */
using UnityEngine;

namespace BoardKings.GUI.Tournament.Configuration
{
    [System.Serializable]
    public class TournamentUILeaderboardListItemConfiguration
    {
        public Color CurrentPlayerHighlightColor;
        public Color CurrentPlayerTextColor;
        public Color OtherPlayerTextColor;
        public Color TierBackgroundColor;
        public Color PrizeTierTextColor;

        public Color[] TierCrownColors;
        public Color[] TierCrownOutlineColors;
        public Color[] TierCrownTextColors;
        public Color[] TierCrownIndexTextColors;

        [TextArea]
        public string NoPrizesMessage;
    }
}

/*
 * Serializable styling for leaderboard list items: highlight and text colors for the current and
 * other players, tier background and prize text colors, color arrays for tier crowns, and a
 * multi-line no-prizes message.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament.Configuration
{
	[Serializable]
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
		[TextArea] public string NoPrizesMessage;
	}
}

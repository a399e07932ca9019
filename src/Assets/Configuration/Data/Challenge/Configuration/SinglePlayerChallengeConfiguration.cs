/*
 * Inspector-serialized look of the single-player challenge UI: lost and empty-space images, blur
 * colour, per-tier medals and colours, and the confirm button's colours and label.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.GUI.Trial.Challenge.Configuration
{
	[System.Serializable]
	public class SinglePlayerChallengeConfiguration
	{
        /// <summary>
        /// When true, the challenge counter opens the single-player challenge panel instead of the
        /// promotion start popup.
        /// </summary>
        public bool UseDynamicPopups;

        public Sprite LostImage;
		public Sprite EmptySpaceImage;
        public Color UIBackgroundBlurColor;

        [Header("Tiers")]
		public List<ChallengeMedalConfiguration> TierMedalsConfigurations;
        public Color TierBackgroundBaseColor;
        public Color TierScoreBackgroundColor;
        public Color SelectedTierBGBaseColor;
        public Color SelectedTierScoreBGColor;
        public Color TierTextColor;

        [Header("Confirm Button")]
        public ChallengeUIConfirmButtonVisualConfiguration ConfirmButton;
        public string ConfirmButtonText;
    }
}

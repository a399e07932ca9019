/*
 * A plain field bag for populating a dependency quest row. DependencyQuestListItem.Populate sends
 * its avatar, reward, level, icon and colour fields to the info section, and its mode, cost and
 * score fields to the pricing section.
 */
using BoardKings.Economy;
using RSG;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel.ListItems.Data
{
	public class DependencyQuestListItemData
	{
		public BKResource UpgradeCost;
		public BKResource PlayerResources;
		public DependencyQuestListItemPricingSection.Mode PricingMode;
		public int MinScoreProgress;
		public int CurrentScore;
		public int RequiredScoreToUpgrade;
		public int PreUpgradeLevel;
		public int PostUpgradeLevel;
		public int CurrentRewardAmount;
		public int RewardAmountGainedFromUpgrade;
		public Sprite RewardSprite;
		public Sprite IconSprite;
		public Color DependencyColor;
		public IPromise<Sprite> PreUpgradeAvatarPromise;
		public IPromise<Sprite> PostUpgradeAvatarPromise;
	}
}

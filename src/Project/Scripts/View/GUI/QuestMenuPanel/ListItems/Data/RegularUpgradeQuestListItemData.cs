/*
 * A plain field bag for a regular upgrade quest row: cost against player resources, display mode,
 * score, step-on values, levels, and promised avatar sprites before and after the upgrade.
 */
using BoardKings.Economy;
using BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews;
using RSG;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel.ListItems.Data
{
	public class RegularUpgradeQuestListItemData
	{
		public BKResource UpgradeCost;
		public BKResource PlayerResources;
		public BasePricingSection.DisplayMode DisplayMode;
		public int CurrentScore;
		public int ScoreGainedFromUpgrade;
		public int PreUpgradeLevel;
		public int PostUpgradeLevel;
		public int CurrentStepOnGain;
		public int StepOnGainedFromUpgrade;
		public IPromise<Sprite> PreUpgradeAvatarPromise;
		public IPromise<Sprite> PostUpgradeAvatarPromise;
	}
}

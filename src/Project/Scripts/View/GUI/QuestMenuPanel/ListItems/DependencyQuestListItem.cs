/*
 * A quest panel row for a dependency upgrade. Populate splits its data between the info and
 * pricing sections, then sets whether the row is clickable from the pricing mode. It also stores
 * the sort priority that SortPriority reports afterwards.
 */
using BoardKings.GUI.QuestMenuPanel.ListItems.Data;
using BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel.ListItems
{
	public class DependencyQuestListItem : BaseQuestListItem
	{
		[SerializeField]
		private DependencyQuestListItemInfoSection _infoSection;
		[SerializeField]
		private DependencyQuestListItemPricingSection _pricingSection;
		private int _sortPriority;

		public override int SortPriority
		{
			get
			{
				return _sortPriority;
			}
		}

		public void Populate(int sortPriority, DependencyQuestListItemData data)
		{
			_infoSection.Populate(data.PreUpgradeAvatarPromise,
								  data.PostUpgradeAvatarPromise,
								  data.RewardSprite,
								  data.PreUpgradeLevel,
								  data.PostUpgradeLevel,
								  data.CurrentRewardAmount,
								  data.RewardAmountGainedFromUpgrade,
								  data.IconSprite,
								  data.DependencyColor);

			_pricingSection.Populate(data.PricingMode,
									 data.UpgradeCost,
									 data.PlayerResources,
									 data.RequiredScoreToUpgrade,
									 data.CurrentScore);

			// Any pricing mode other than Enabled makes the button non-interactive, so the row
			// cannot be clicked. SortPriority stays 0 until Populate runs.
			IsEnabled		= data.PricingMode == DependencyQuestListItemPricingSection.Mode.Enabled;
			_sortPriority	= sortPriority;
		}
	}
}

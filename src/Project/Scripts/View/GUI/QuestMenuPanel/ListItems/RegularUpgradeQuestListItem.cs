/*
 * Row for regular and repair quests. Populate passes the avatars, levels, score and step-on
 * figures to the info section, and the display mode, cost and resources to the pricing section. It
 * stores the given sort priority, which the view's SortListItems reads through SortPriority.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.GUI.QuestMenuPanel.ListItems.Data;
using BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel.ListItems
{
	public class RegularUpgradeQuestListItem : BaseQuestListItem
	{
		[SerializeField]
		private RegularUpgradeListItemInfoSection _infoSection;
		[SerializeField]
		private RegularUpgradeListItemPricingSection _pricingSection;
		private int _sortPrioirty;

		public override int SortPriority
		{
			get
			{
				return _sortPrioirty;
			}
		}

		public void Populate(int sortPiority, RegularUpgradeQuestListItemData data)
		{
			_infoSection.Populate(data.PreUpgradeAvatarPromise,
								  data.PostUpgradeAvatarPromise,
								  data.PreUpgradeLevel,
								  data.PostUpgradeLevel,
								  data.CurrentScore,
								  data.ScoreGainedFromUpgrade,
								  data.CurrentStepOnGain,
								  data.StepOnGainedFromUpgrade);

			_pricingSection.Populate(data.DisplayMode, data.UpgradeCost, data.PlayerResources);

			// True only for the Enabled mode, so a CannotAfford row is set disabled.
			IsEnabled		= data.DisplayMode == BasePricingSection.DisplayMode.Enabled;
			_sortPrioirty	= sortPiority;
		}
	}
}

/*
 * Building quest mediator for upgrades whose missing keys can be made up with gems. It reports
 * every upgrade as affordable to the base logic. Instead, on a player data change or view setup,
 * it recomputes a displayed price in which the key shortfall is shown as a gem cost from
 * LoginSettingsModel.GetMissingGems. A buy click goes through the normal purchase when keys
 * suffice, through an upgrade request when gems cover the shortfall, and otherwise starts the
 * not-enough-gems flow.
 */
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.GUI;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Player.Signals;
using BoardKings.QuestBunnies;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Quests
{
	public abstract class BaseCanAlmostAffordBuildingQuestMediator : BaseBuildingQuestMediator
	{
		[Inject] public StartNotEnoughGemsSignal StartNotEnoughGemsSignal {get; private set;}

		protected abstract CanAlmostAffordBuildingQuestView CanAlmostAffordBuildingQuestView { get; }

		protected override void UpdateViewAffordability()
		{
			BKResource playerResources = ResourcesModel.GetPlayerResourcesClone();
			CanAlmostAffordBuildingQuestView.UpdateAvailableFunds(playerResources);
		}

		protected override bool CanAffordUpgrade(BuildingUpgradeData upgradeData)
		{
			return true;
		}

		public override void OnRegister()
		{
			base.OnRegister();
			PlayerDataChangedSignal.AddListener(OnPlayerdataChanged);
			CanAlmostAffordBuildingQuestView.SetupFinished.AddListener(RecalculatePrice);
		}

		public override void OnRemove()
		{
			PlayerDataChangedSignal.RemoveListener(OnPlayerdataChanged);
			CanAlmostAffordBuildingQuestView.SetupFinished.RemoveListener(RecalculatePrice);

			base.OnRemove();
		}

		private void OnPlayerdataChanged()
		{
			RecalculatePrice();
		}

		protected void RecalculatePrice()
		{
			BuildingUpgradeData quest = CanAlmostAffordBuildingQuestView.QuestData.UpgradeData;
			if (quest == null) return;

			BKResource origPrice = quest.Price;
			BKResource maskedPrice = origPrice;
			BKResource resourcesClone = ResourcesModel.GetPlayerResourcesClone();
			// Example: the price is 100 keys and the player holds 70, so 30 keys are missing.
			long keysMissing = origPrice.Keys - resourcesClone.Keys;

			// Nothing is missing, or the upgrade has no gem price: the view shows the player's
			// real funds and a full ratio of 1.
			if (keysMissing <= 0 || !quest.FullGemPrice.HasValue)
			{
				CanAlmostAffordBuildingQuestView.UpdateAvailableFunds(resourcesClone);
				CanAlmostAffordBuildingQuestView.SetAffordabilityRatio(1.0f);
				return;
			}

			// Without login settings the gem cost cannot be computed, so the view is left
			// unchanged.
			if (LoginSettingsModel == null) return;

			// Continuing the example, the displayed keys become 100 - 30 = 70, the player's own
			// amount. The gem cost is added to the displayed premium currency, and the ratio below
			// is 70 / 100 = 0.7.
			int gemsToPay = LoginSettingsModel.GetMissingGems(resourcesClone.Keys,
				origPrice.Keys);
			// Money display
			maskedPrice.Keys = origPrice.Keys - keysMissing;
			// Gem display
			maskedPrice.PremiumCurrency += gemsToPay;

			CanAlmostAffordBuildingQuestView.UpdateAvailableFunds(maskedPrice, resourcesClone);
			CanAlmostAffordBuildingQuestView.SetAffordabilityRatio((float) resourcesClone.Keys / origPrice.Keys);
		}

		protected override void OnRequestQuestBuyClick()
		{
			if (MediatedBaseBuildingQuestView.QuestData == null) return;

			if (ResourcesModel.CanPlayerAffordResource(CanAlmostAffordBuildingQuestView.QuestData.UpgradeData.Price))
			{
				//player can afford regular keys
				base.OnRequestQuestBuyClick();
			}
			else
			{
				int GemsToPay = LoginSettingsModel.GetMissingGems(ResourcesModel.Keys,
					CanAlmostAffordBuildingQuestView.QuestData.UpgradeData.Price.Keys);

				// Gems are compared against the same missing-gem amount that the price display
				// uses.
				if (ResourcesModel.PremiumCurrency >= GemsToPay)
				{
					//player can afford the remaining price with Gems
					var visualPrice = new BKResource
					{
						Keys = ResourcesModel.Keys,
						PremiumCurrency = GemsToPay
					};

					RequestBuildingUpgradeSignal.Dispatch(MediatedBaseBuildingQuestView.QuestData.UpgradeData, false);
				}
				else
				{
					//player cannot afford remaining price even with Gems
					StartNotEnoughGemsSignal.Dispatch(BottomPanelViewType.None, true);
				}
			}
		}
	}
}

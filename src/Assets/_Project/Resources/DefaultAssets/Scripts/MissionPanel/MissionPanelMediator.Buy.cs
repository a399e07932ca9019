/*
 * Handles a buy or action click on a mission card and routes it by quest type to one of several
 * handlers, each of which returns a promise. OnUpgradeBuyClick holds `_currentMission` while that
 * promise runs, so a second click is ignored, and clears it when the promise settles. The upgrade
 * paths dispatch RequestBuildingUpgradeSignal with a promise that the receiver settles, while the
 * layout and quick-recovery paths call services directly. When the player can't pay, the handler
 * shows a gems or coins prompt, closes the panel and returns an already-resolved promise.
 */
using System;
using BoardKings.Analytics.Events.Layouts;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Building.Signals;
using BoardKings.Game.Communication;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Layouts;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;

namespace BoardKings.MissionPanel
{
	public partial class MissionPanelMediator
	{
		public void OnUpgradeBuyClick(BasicMissionData missionItem)
		{
			// Re-entry guard: `_currentMission` stays set until the previous click's promise
			// settles in the Finally below.
			if (_currentMission != null || PlayerEngagementService.IsProcessingQuest)
			{
				return;
			}
			_currentMission = missionItem;

			missionItem.ActionAccepted.SafeInvoke();

			IPromise promise;

			var upgradeData = missionItem.UpgradeData;
			switch (upgradeData.QuestType)
			{
				case QuestType.Release:
					promise = OnReleaseWithGemsClick(missionItem);
					break;
				case QuestType.Regular:
				case QuestType.Repair:
				case QuestType.CityUpgrade:
					promise = OnStandardBuyClick(missionItem);
					break;
				case QuestType.QuickRecovery:
					// A QuickRecovery quest with a start timestamp is already rebuilding, so the
					// click pays to finish it; without one, the click starts the rebuild.
					promise = upgradeData.QuickRecoveryStartedTimeStamp.HasValue
						? OnStandardBuyClick(missionItem)
						: OnStartRebuildClick(missionItem);
					break;
				case QuestType.QuickExpansion:
					promise = OnQuickExpandClick(missionItem);
					break;
				case QuestType.NewLayout:
					// For example, 5 items required with a balance of 3 goes to buying items; a
					// balance of 5 or more moves to the new layout.
					promise = upgradeData.QuestItemsRequired <= upgradeData.QuestItemsBalance
						? OnLayoutTransition()
						: OnBuyQuestItemsClick(missionItem);
					break;
				default:
					promise = Promise.Resolved(); // If no valid option was found, then stop processing.
					break;
			}

			// Only a rejected promise reaches ActionRejected here; the no-funds paths return a
			// resolved promise and invoke ActionRejected themselves. Clearing both flags in
			// Finally lets the next click through.
			promise.Catch(e => missionItem.ActionRejected.SafeInvoke())
				.Finally(() =>
				{
					_currentMission = null;
					PlayerEngagementService.IsProcessingQuest = false;
				});

			SFXManager.Play("TapClick");
		}

		/// <summary>
		/// Attached as the Catch of the upgrade promises: it logs the failure and rebuilds mission
		/// data and district views from the quest model.
		/// </summary>
		private void HandleGenericQuestBuyException(Exception exception)
		{
			JellyLogger.Log(exception.Message, LogLevelType.Error);
			InitializeMissions();
			MediatedView.RefreshDistricts();
		}

		private IPromise OnQuickExpandClick(BasicMissionData missionItem)
		{
			var buildingBuyPromise = new Promise();
			buildingBuyPromise.Catch(HandleGenericQuestBuyException);

			var upgradeData = missionItem.UpgradeData;
			RequestBuildingUpgradeSignal.Dispatch(new BuildingUpgradeRequestContext
			{
				QuestData = upgradeData,
				VisualPrice = upgradeData.Price,
				IsFromQuestMenu = true,
				CallbackPromise = buildingBuyPromise
			});

			// Counts toward `_totalMissionsCompleted`, which the close analytics event reports,
			// only if the receiver resolves the promise.
			buildingBuyPromise.Then(CountUpgradedBuilding);

			return buildingBuyPromise;
		}

		private IPromise OnStandardBuyClick(BasicMissionData missionItem)
		{
			var upgradeData = missionItem.UpgradeData;
			// Two ways to buy: the coin price, or a gem-filler purchase when the quest model
			// allows it and the player can afford it.
			var affordable = ResourcesModel.CanPlayerAffordResource(upgradeData.Price);

			// If player can't buy with coins, check if he can buy a gem filler.
			if (affordable || (QuestModel.GemQuestPreconditionMet() && QuestModel.CanPlayerAffordGemFillerQuest(upgradeData)))
			{
				// Create a local promise and count the user as `licensed builder` if it resolves successfully.
				var buildingBuyPromiseController = new Promise();
				buildingBuyPromiseController.Catch(HandleGenericQuestBuyException);

				RequestBuildingUpgradeSignal.Dispatch(new BuildingUpgradeRequestContext
				{
					QuestData = upgradeData,
					VisualPrice = missionItem.VisualPrice,
					IsFromQuestMenu = true,
					CallbackPromise = buildingBuyPromiseController
				});

				buildingBuyPromiseController.Then(CountUpgradedBuilding);

				return buildingBuyPromiseController;
			}

			// If it's eligible for gemFiller, show the `Not Enough Gems` popup.
			var isEligibleForGemFiller = QuestModel.IsEligibleForGemFiller(upgradeData, ResourcesModel.GetPlayerResourcesClone());
			// Gem-filler eligibility is checked against a clone of the player's resources, so the
			// check can't change the live balance.
			if (isEligibleForGemFiller)
			{
				StartNotEnoughGemsSignal.Dispatch(BottomPanelViewType.Missions, true);
			}
			else
			{
				ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfCoins,
					PurchaseTriggerType.QuestMenu, PopupPriorityType.Critical));
			}

			RequestClose();
			missionItem.ActionRejected.SafeInvoke();

			return Promise.Resolved();
		}

		private void CountUpgradedBuilding()
		{
			_totalMissionsCompleted++;
		}

		private IPromise OnBuyQuestItemsClick(BasicMissionData missionItem)
		{
			var upgradeData = missionItem.UpgradeData;
			// The quest items cost `upgradeData.Price`; when they can't be afforded, the
			// not-enough-gems flow opens and the panel closes.
			if (ResourcesModel.CanPlayerAffordResource(upgradeData.Price))
			{
				return LayoutQuestService.RequestBuyQuestItems().Then(response =>
				{
                    AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLayoutQuestCompleted(true,upgradeData.Price.PremiumCurrency), false);
                    MediatedView.RefreshMayorQuest();
                    return Promise.Resolved();
				});
			}

			StartNotEnoughGemsSignal.Dispatch(BottomPanelViewType.Missions, true);
			RequestClose();

			return Promise.Resolved();
		}

		private IPromise OnLayoutTransition()
		{
			return LayoutQuestService.RequestLayoutTransition(
				BKAnalyticsEventLayoutMoved.LayoutMovedSourceType.Quest_Panel).Then(response =>
			{
				// The layout move counts as a completed quest both in the session statistics and
				// in this panel's close event.
				AnalyticsManager.SessionStatistics.IncrementNumberOfCompletedQuests();
				_totalMissionsCompleted++;
				RequestClose();

				return Promise.Resolved();
			});
		}

		private IPromise OnStartRebuildClick(BasicMissionData missionItem)
		{
			var upgradeData = missionItem.UpgradeData;

			return GameServerMediatorService.RequestStartQuickRecoveryQuest(upgradeData.BuildingIndexToUpgrade)
				.Then(response =>
				{
					// Copies the server's start time into the quest data so that the next click
					// takes the OnStandardBuyClick branch.
					upgradeData.QuickRecoveryStartedTimeStamp = response.QuickRecoveryStartedTimeStamp;
					QuickRecoveryActivatedSignal.Dispatch(upgradeData);

					MediatedView.RefreshDistricts();

					return Promise.Resolved();
				});
		}

		private IPromise OnReleaseWithGemsClick(BasicMissionData missionItem)
		{
			var upgradeData = missionItem.UpgradeData;

			// `ReleaseOccupiedWithGems` is read with `.Value`, so Release quests must carry a gem
			// release price.
			var affordable = ResourcesModel.CanPlayerAffordResource(upgradeData.ReleaseOccupiedWithGems.Value);
			if (affordable)
			{
				var buildingBuyPromise = new Promise();
				buildingBuyPromise.Catch(HandleGenericQuestBuyException);

				RequestBuildingUpgradeSignal.Dispatch(new BuildingUpgradeRequestContext
				{
					QuestData = upgradeData,
					VisualPrice = upgradeData.ReleaseOccupiedWithGems.Value,
					IsFromQuestMenu = true,
					CallbackPromise = buildingBuyPromise
				});

				return buildingBuyPromise;
			}

			StartNotEnoughGemsSignal.Dispatch(BottomPanelViewType.Missions, true);
			RequestClose();
			missionItem.ActionRejected.SafeInvoke();

			return Promise.Resolved();
		}
	}
}

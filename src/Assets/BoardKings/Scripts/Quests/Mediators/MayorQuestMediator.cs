/*
 * Drives the mayor bunny quest. A buy click either auto-places landmarks, requests the building
 * upgrade, or sends the player to a gem or coin top-up. UpdateViewAffordability refreshes the view
 * and, through UpdatePrice, recomputes _alternatePrice. CanAffordQuest and the buy click both read
 * that field, so a purchase uses the price from the latest refresh. A one-shot listener on the
 * main UI visibility signal opens the landmark popup the first time auto-placement is allowed.
 */
using UnityEngine;
using strange.extensions.signal.api;
using strange.extensions.signal.impl;
using RSG;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.LayoutTransition;
using BoardKings.LoginSettings;
using BoardKings.Landmarks;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Services;
using BoardKings.GUI.Shop.Communication.Signals;

namespace BoardKings.Quests
{
  public class MayorQuestMediator : BaseBunnyQuestMediator
  {
    [Inject]
    public MayorBunnyQuestView MediatedMayorQuestView { get; private set; }

    [Inject]
    public RequestBuildingUpgradeSignal RequestBuildingUpgradeSignal { get; private set; }

    [Inject]
    public ShowPopupSignal ShowPopupSignal { get; private set; }

    [Inject]
    public StartNotEnoughGemsSignal StartNotEnoughGemsSignal { get; private set; }

    [Inject]
    public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

    [Inject]
    public IResourcesModel ResourcesModel { get; private set; }

    [Inject]
    public IQuestModel QuestModel { get; private set; }

    [Inject]
    public IPlayerEngagementService EngagementService { get; private set; }

    [Inject]
    public ILoginSettingsModel LoginSettingsModel { get; private set; }

    [Inject]
    public ILandmarkService LandmarkService { get; private set; }

    [Inject]
    public IAutoPlaceLandmarksService AutoPlaceLandmarks { get; private set; }

    public override BaseBunnyQuestView MediatedBunnyQuestView
    {
      get { return MediatedMayorQuestView; }
    }

    /// <summary>
    /// Gem-topped price set by UpdatePrice when the upgrade is affordable only with gems; null
    /// means the regular upgrade price applies.
    /// </summary>
    private BKResource? _alternatePrice;


    #region AbstractMethods

    override protected void OnRequestQuestBuyClick()
    {
      // Clicks are ignored entirely while the engagement service reports the player as engaged.
      if( EngagementService.IsPlayerEngaged )
        return;

      var upgradeData = MediatedMayorQuestView.UpgradeData;
      var upgradeDone = upgradeData.CurrentProgress >= upgradeData.TargetProgress;

      // When progress is unfinished and the view is in auto-place mode, the click places all
      // landmarks instead of buying anything.
      if( upgradeDone == false
          && AutoPlaceLandmarks.IsAllowedToAutoPlaceLandmarks()
          && MediatedMayorQuestView.IsAutoPlaceLandmarkMode )
      {
        LandmarkService.PlaceAllLandmarks();
        return;
      }

      // CanAffordQuest is false for unfinished progress, so an unfinished quest outside auto-place
      // mode ends up in the top-up branch below.
      if( CanAffordQuest() )
      {
        // VisualPrice carries the gem-topped price when one was computed, otherwise the upgrade's
        // own price.
        var requestValue = _alternatePrice ?? upgradeData.Price;
        RequestBuildingUpgradeSignal.Dispatch( new BuildingUpgradeRequestContext{ QuestData = upgradeData, VisualPrice = requestValue, IsFromQuestMenu = false } );
      }
      else
      {
        // Gem-filler eligibility is checked against a clone of the player's resources; players who
        // are not eligible get a critical out-of-coins popup instead.
        var isEligibleForGemFiller = QuestModel.IsEligibleForGemFiller( upgradeData, ResourcesModel.GetPlayerResourcesClone() );
        if( isEligibleForGemFiller )
        {
          StartNotEnoughGemsSignal.Dispatch( BottomPanelViewType.None, true );
        }
        else
        {
          ShowPopupSignal.Dispatch( new ShowPopupData( PopupType.OutOfCoins, PurchaseTriggerType.Board, PopupPriorityType.Critical ) );
        }
      }
    }

    /// <summary>
    /// Returns true only when upgrade data exists, current progress is at or above target, and the
    /// player can pay the alternate price or else the regular one.
    /// </summary>
    protected override bool CanAffordQuest()
    {
      if( MediatedMayorQuestView.UpgradeData == null )
        return false;

      var isComplete = MediatedMayorQuestView.UpgradeData.TargetProgress <= MediatedMayorQuestView.UpgradeData.CurrentProgress;
      if( isComplete == false )
        return false;

      var playerResources = ResourcesModel.GetPlayerResourcesClone();
      return playerResources.CanAfford( _alternatePrice ?? MediatedMayorQuestView.UpgradeData.Price );
    }

    protected override void UpdateViewAffordability()
    {
      // Missing upgrade data is shown as zero progress; UpdatePrice then returns early for the
      // same case and leaves _alternatePrice unchanged.
      var currentProgress = MediatedMayorQuestView.UpgradeData == null
                                ? 0
                                : MediatedMayorQuestView.UpgradeData.CurrentProgress;

      MediatedMayorQuestView.UpdateViewAvailability( currentProgress, AutoPlaceLandmarks.IsAllowedToAutoPlaceLandmarks() );
      UpdatePrice();
    }

    #endregion


    #region PriceStatusForView


    /// <summary>
    /// Pushes the model's affordability type to the view, then shows funds either against the
    /// gem-topped price or against the plain resources, and sets or clears _alternatePrice to
    /// match.
    /// </summary>
    private void UpdatePrice()
    {
      var targetUpgrade = MediatedMayorQuestView.UpgradeData;
      if( targetUpgrade == null )
        return;

      var affordableType = QuestModel.GetUpgradeAffordability( targetUpgrade );
      MediatedMayorQuestView.UpdateViewAffordability( affordableType );

      var playerResources = ResourcesModel.GetPlayerResourcesClone();
      if( affordableType == BuildingAffordableType.AffordableWithGems && targetUpgrade.FullGemPrice.HasValue )
      {
        var price = targetUpgrade.Price;

        // Example: price 100 keys and the player holds 60, so coinPrice is 40 and
        // alternatePrice.Keys becomes 100 - 40 = 60, exactly the player's keys. The shortfall is
        // charged as the extra premium currency returned by GetMissingGems.
        var coinPrice = price.Keys - playerResources.Keys;
        var missingCoinsForGemPrice =
            LoginSettingsModel.GetMissingGems( playerResources.Keys, price.Keys, targetUpgrade.FullGemPrice.Value.PremiumCurrency );

        // BKResource is a struct (it is wrapped in a nullable), so this is a copy and editing it
        // leaves the upgrade's Price untouched.
        var alternatePrice = price;
        alternatePrice.Keys = price.Keys - coinPrice;
        alternatePrice.PremiumCurrency += missingCoinsForGemPrice;

        _alternatePrice = alternatePrice;

        MediatedMayorQuestView.UpdateAvailableFunds( alternatePrice, playerResources );
      }
      else
      {
        MediatedMayorQuestView.UpdateAvailableFunds( playerResources );
        _alternatePrice = null;
      }
    }

    /// <summary>
    /// Signal arguments are ignored. Once auto-placement is allowed and the view exists, the popup
    /// opens and the listener removes itself, so it fires at most once per registration.
    /// </summary>
    private void OpenLandmarkPopUp( IBaseSignal baseSignal, object[] objects )
    {
      if( AutoPlaceLandmarks.IsAllowedToAutoPlaceLandmarks() && MediatedMayorQuestView != null )
      {
        MediatedMayorQuestView.OpenLandmarkPopup();
        SetMainUIVisibilitySignal.RemoveListener( OpenLandmarkPopUp );
      }
    }
    
    public override void OnRegister()
    {
      SetMainUIVisibilitySignal.AddListener( OpenLandmarkPopUp );
      base.OnRegister();
    }

    public override void OnRemove()
    {
      // Also unsubscribed here for the case where the one-shot removal never ran.
      SetMainUIVisibilitySignal.RemoveListener( OpenLandmarkPopUp );
      base.OnRemove();
    }

    #endregion
  }
}

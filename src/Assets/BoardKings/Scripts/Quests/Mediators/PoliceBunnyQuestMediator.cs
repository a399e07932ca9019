/*
 * Runs the police refresh offer that is shown as a bunny quest. A buy click with enough premium
 * currency asks the game server to buy the refresh at the model's current price; otherwise it
 * starts the not-enough-gems flow. On an OK response the mediator sends analytics, stores the
 * returned resources and any new offer price, broadcasts the new cop positions and hides the view.
 * Any other status is logged and turns into a rejected promise. Changes to the offer settings show
 * or hide the view depending on whether the price is negative.
 */
using System;
using System.Linq;
using UnityEngine;
using BoardKings.Utils;
using strange.extensions.signal.api;
using strange.extensions.signal.impl;
using RSG;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Building.Signals;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Game.Communication;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Police;
using BoardKings.Police.Signals;
using BoardKings.Path.Data;

namespace BoardKings.Quests
{
  public class PoliceBunnyQuestMediator : BaseBunnyQuestMediator
  {
    [Inject]
    public PoliceBunnyQuestView MediatedView { get; private set; }

    [Inject]
    public PoliceRefreshOfferSettingsChangedSignal PoliceRefreshOfferSettingsChangedSignal { get; set; }

    [Inject]
    public RequestBuildingUpgradeSignal RequestBuildingUpgradeSignal { get; private set; }

    [Inject]
    public LoginContext LoginContext { get; private set; }

    [Inject]
    public IGameServerMediatorService GameServerMediator { get; set; }

    [Inject]
    public PoliceRefreshOfferPurchasedSignal PoliceRefreshOfferPurchasedSignal { get; set; }

    [Inject]
    public IResourcesModel ResourcesModel { get; private set; }

    [Inject]
    public ShowPopupSignal ShowPopupSignal { get; private set; }

    [Inject]
    public StartNotEnoughGemsSignal StartNotEnoughGemsSignal { get; private set; }

    [Inject]
    public IBKAnalyticsManager AnalyticsManager { get; private set; }

    [Inject]
    public IBoardModel BoardModel { get; private set; }

    [Inject]
    public ILocalPlayerPoliceModel PoliceModel { get; private set; }

    /// <summary>
    /// Used both for the error log and for the rejected promise's exception.
    /// </summary>
    private const string OFFER_PURCHASE_ERROR = "Couldn't complete police refresh offer purchase";

    public override BaseBunnyQuestView MediatedBunnyQuestView
    {
      get { return MediatedView; }
    }


    #region AbstractMethods

    public override void OnRegister()
    {
      base.OnRegister();
      PoliceRefreshOfferSettingsChangedSignal.AddListener( OnOfferSettingsChanged );
    }

    public override void OnRemove()
    {
      base.OnRemove();
      PoliceRefreshOfferSettingsChangedSignal.RemoveListener( OnOfferSettingsChanged );
    }

    /// <summary>
    /// Only affordability gates the purchase here; there is no engagement or progress check.
    /// </summary>
    protected override void OnRequestQuestBuyClick()
    {
      if( CanAffordQuest() )
      {
        GameServerMediator
            .BuyPoliceRefreshOffer( PoliceModel.PoliceRefreshOfferPrice )
            .Then( response =>
                   {
                     if( response.Result == ServerResponseStatusType.OK )
                     {
                       // Called before the response can replace PoliceRefreshOfferPrice, so
                       // analytics reports the price that was just paid.
                       SendPoliceRefreshOfferAcceptedAnalytics(PoliceModel.PoliceRefreshOfferPrice);

                       ResourcesModel.SetPlayerResources( response.CurrentResources );

                       // The offer price is overwritten only when the server sends one; otherwise
                       // the old price stays.
                       if( response.CopOfferPrice.HasValue ) PoliceModel.PoliceRefreshOfferPrice = response.CopOfferPrice.Value;

                       PoliceRefreshOfferPurchasedSignal.Dispatch( response.CopsPositions );

                       // Hiding the view takes the offer away until OnOfferSettingsChanged shows
                       // it again.
                       MediatedView.gameObject.SetActive( false );

                       // Runs after the price update above, so it stores the current model price,
                       // which may be the newly returned one.
                       AnalyticsManager.SessionStatistics.TotalGemsUsedRefreshPolice = PoliceModel.PoliceRefreshOfferPrice;

                       return Promise.Resolved();
                     }
                     else
                     {
                       // Non-OK statuses log against this mediator and reject the chain with the
                       // same message.
                       Debug.LogError( OFFER_PURCHASE_ERROR, this );
                       return Promise.Rejected( new Exception( OFFER_PURCHASE_ERROR ) );
                     }
                   } );
      }
      else
      {
        StartNotEnoughGemsSignal.Dispatch( BottomPanelViewType.None, true );
      }
    }

    /// <summary>
    /// Counts regular-risk tiles that hold a cop and non-regular tiles without one, and sends a
    /// zero count as null. Example: 2 guarded regular tiles and no unguarded risky tiles give
    /// PoliceOnRegular 2 and TilesAtRisk null.
    /// </summary>
    private void SendPoliceRefreshOfferAcceptedAnalytics(int? policeRefreshPrice)
    {
      var bkEvent = new BKAnalyticsEventPoliceRefreshAccepted();
      int policeOnRegularCount = BoardModel.PathTiles.Count( tile => tile.PathTile.RiskType == TileRiskType.Regular && tile.PathTile.HasCop );
      int tilesAtRiskNoCopCount = BoardModel.PathTiles.Count( tile => tile.PathTile.RiskType != TileRiskType.Regular && !tile.PathTile.HasCop );
      bkEvent.PoliceOnRegular = policeOnRegularCount > 0 ? policeOnRegularCount : (int?)null;
      bkEvent.TilesAtRisk = tilesAtRiskNoCopCount > 0 ? tilesAtRiskNoCopCount : (int?)null;
      bkEvent.PriceGems = policeRefreshPrice;
      AnalyticsManager.SendSessionEvent( bkEvent, false );
    }

    protected override bool CanAffordQuest()
    {
      // The price holds premium currency only; every other resource field keeps its default.
      var price = new BKResource { PremiumCurrency = PoliceModel.PoliceRefreshOfferPrice };
      return ResourcesModel.CanPlayerAffordResource( price );
    }

    protected override void UpdateViewAffordability()
    {
      MediatedView.UpdatePoliceRefreshOfferPrice( PoliceModel.PoliceRefreshOfferPrice );
    }

    private void OnOfferSettingsChanged()
    {
      // A negative price turns the offer off, while zero still shows the view. The label is
      // refreshed only when the view will be visible.
      bool shouldBeActivated = PoliceModel.PoliceRefreshOfferPrice >= 0;
      if( shouldBeActivated )
      {
        MediatedView.UpdatePoliceRefreshOfferPrice( PoliceModel.PoliceRefreshOfferPrice );
      }
      GameObjectUtils.SafeSetActive( MediatedView.gameObject, shouldBeActivated );
    }
    #endregion
  }
}

/*
 * Runs a popup that offers one juice bundle for premium currency and reports its result. Each time
 * the view is shown, the bundle is read from the view's context, and the popup closes itself if
 * that context, the juice amount or the price is missing or zero. Otherwise the view is filled in.
 * A buy click checks that a mission is active and that the player has enough real premium
 * currency. It then shows a loading overlay, sets the purchase-flow flag and requests the
 * purchase. The shared success and failure signals clear the overlay and the flag. A success also
 * dispatches the juice gain and then closes the popup after a short delay. While the flag is set,
 * back, close and buy are all ignored. Every close reports analytics and resolves the context's
 * ClosedPromise.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Billing.Analytics;
using BoardKings.Economy;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Data;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Service;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Shop;
using BoardKings.TemporaryResources.Contexts;
using BoardKings.TemporaryResources.Signals;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using MideRel.ServerComms.GameServerComms;
using System;
using System.Collections.Generic;
using System.Linq;
using Utils.GUI;
using UnityEngine;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.BottomPanel;
using BoardKings.MissonQuest.Signals;

namespace BoardKings.GUI.Popup.OneClickBuy
{
    public class PopupJuiceOneClickBuyMediator : BasePopupMediator
    {
        [Inject]
        public PopupJuiceOneClickBuyView MediatedPopupView { get; private set; }
        [Inject]
        public IMissionQuestService MissionQuestService { get; private set; }
        [Inject]
        public IMissionStateModel MissionStateModel { get; private set; }
        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }
        [Inject]
        public IOverlayManager LoadingOverlayManager { get; private set; }
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject]
        public IBillingAnalyticsReporter BillingAnalyticsReporter { get; private set; }
        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public RequestItemPurchaseSignal RequestItemPurchaseSignal { get; private set; }
        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; private set; }
        [Inject]
        public PostFailedItemPurchaseSignal PostFailedItemPurchaseSignal { get; private set; }
        [Inject]
        public JuiceReceivedSignal JuiceReceivedSignal { get; private set; }
        [Inject]
        public StartNotEnoughGemsSignal StartNotEnoughGemsSignal { get; private set; }       

        protected override PopupView MediatedBasePopupView
        {
            get
            {
                return MediatedPopupView;
            }
        }
        protected override PopupType PopupType
        {
            get
            {
                return global::BoardKings.GUI.Popup.PopupType.JuiceOneClickBuy;
            }
        }

        /// <summary>
        /// Used only to close the popup after a successful purchase, once the reward animation has
        /// had time to start.
        /// </summary>
        private IDelayedDispatcher _delayedDispatcher = new DelayedDispatcher();

        /// <summary>
        /// Caps how many juice items are animated, not the amount granted: buying 35 animates 20
        /// but still reports 35 as received.
        /// </summary>
        private const int MAX_A_TO_B_ITEMS = 20;
        /// <summary>
        /// A non-zero value makes the view's Canvas override sorting, so the popup draws above
        /// other canvases.
        /// </summary>
        private const int CANVAS_SORTING_ORDER = 10;
        private const float DELAY_BEFORE_POPUP_CLOSE = 0.5f;

        /// <summary>
        /// Set from the purchase request until the server answers. CloseAndReport, OnBackClicked
        /// and OnBuyButtonClicked all return early while it is true.
        /// </summary>
        private bool _inPurchaceFlow;
        private ItemsBundle _offeredItemsBundle;
        private string _loadingOverlayToken;
        /// <summary>
        /// Juice amount of the bundle's first item, cached so analytics can report it when the
        /// popup closes.
        /// </summary>
        private long _offeredResource;
        private OneClickBuyPopupContext _context;

        protected override void OnPopupShown(PopupView source)
        {
            base.OnPopupShown(source);

            BKAnalyticsEventTransactionPopupOpened openEvent = new BKAnalyticsEventTransactionPopupOpened(PopupType);
            BKAnalyticsManager.SendSessionEvent(openEvent);
        }

        /// <summary>
        /// Purchase results and mission updates are listened to only while the popup is enabled, so
        /// results that arrive while it is hidden are not handled here.
        /// </summary>
        public override void OnEnabled()
        {
            base.OnEnabled();

            PostSuccessfulItemPurchaseSignal.AddListener(OnSuccessfulPurchase);
            PostFailedItemPurchaseSignal.AddListener(OnFailedPurchase);
            MissionStateModel.MissionDataUpdatedSignal.AddListener(OnMissionDataChanged);
        }

        public override void OnDisabled()
        {
            PostSuccessfulItemPurchaseSignal.RemoveListener(OnSuccessfulPurchase);
            PostFailedItemPurchaseSignal.RemoveListener(OnFailedPurchase);
            MissionStateModel.MissionDataUpdatedSignal.RemoveListener(OnMissionDataChanged);

            base.OnDisabled();
        }

        /// <summary>
        /// View signals are wired once for the mediator's lifetime and unwired in OnRemove, unlike
        /// the enable-scoped purchase listeners.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            MediatedPopupView.BuyClickedSignal.AddListener(OnBuyButtonClicked);
            MediatedPopupView.CloseClickedSignal.AddListener(OnCloseButtonClicked);
            MediatedPopupView.OnShow.AddListener(OnShowPopup);
            MediatedPopupView.AdjustUIToScreenSize(CanvasScreenManager);
            MediatedPopupView.SetCanvasSortOrder(CANVAS_SORTING_ORDER);
        }

        public override void OnRemove()
        {
            MediatedPopupView.OnShow.RemoveListener(OnShowPopup);
            MediatedPopupView.BuyClickedSignal.RemoveListener(OnBuyButtonClicked);
            MediatedPopupView.CloseClickedSignal.RemoveListener(OnCloseButtonClicked);

            base.OnRemove();
        }

        /// <summary>
        /// Back is ignored during a pending purchase, so the popup cannot close while the loading
        /// overlay is up.
        /// </summary>
        protected override void OnBackClicked()
        {
            if (_inPurchaceFlow)
            {
                return;
            }
            ReportClosed(false);

            base.OnBackClicked();
        }

        /// <summary>
        /// A purchase maps to the JuicePurchased action and anything else to Closed. The promise
        /// lets whoever opened the popup learn whether juice was bought, and it is optional in the
        /// context.
        /// </summary>
        private void ReportClosed(bool didPurchase)
        {
            PopupActionType popupActionType = didPurchase ? GetPopupActionType() : PopupActionType.Closed;

            BKAnalyticsEventTransactionPopupClosed closedEvent = new BKAnalyticsEventTransactionPopupClosed(PopupType, popupActionType, _offeredItemsBundle.Price, (int)_offeredResource, _offeredItemsBundle.JellyPackageID);
            BKAnalyticsManager.SendSessionEvent(closedEvent);

            if (_context != null && _context.ClosedPromise != null)
                _context.ClosedPromise.Resolve(didPurchase);
        }

        private PopupActionType GetPopupActionType()
        {
            return PopupActionType.JuicePurchased;
        }

        /// <summary>
        /// Purchase signals are shared with other buying code. A success that holds any non-juice
        /// item with a positive amount is ignored here and leaves this popup's state untouched.
        /// </summary>
        private void OnSuccessfulPurchase(ItemsBundle bundle, List<PurchasedItem> purchasedItems, int premiumCurrency)
        {
            float delay = 0;

            foreach (PurchasedItem purchasedItem in purchasedItems)
            {
                //not A-to-B purchase
                if (purchasedItem.ItemType != PurchaseItemType.Juice && purchasedItem.Amount > 0)
                {
                    return;
                }
            }
            ShopResourceBoughtSignalContext resourceBoughtContext = null;
            // When items were bought, a visual context is built so the reward flies from the price
            // label. The close is delayed by DELAY_BEFORE_POPUP_CLOSE so that animation can start
            // first.
            if (!purchasedItems.IsNullOrEmpty())
            {
                delay = DELAY_BEFORE_POPUP_CLOSE;
                resourceBoughtContext = new ShopResourceBoughtSignalContext
                {
                    ResourceVisualAmount = Math.Min(purchasedItems.First().Amount, MAX_A_TO_B_ITEMS),
                    WorldPosition = MediatedPopupView.PriceLabelPosition,
                    Type = ResourceType.JuiceItem
                };
            }

            JuiceReceivedContext juiceSignalContext = new JuiceReceivedContext
            {
                JuiceReceived = (int)purchasedItems.First().Amount,
                JuiceSource = MediatedPopupView.PriceLabelPosition,
                JuiceBoughtContext = resourceBoughtContext
            };
            JuiceReceivedSignal.Dispatch(juiceSignalContext);

            // Tells listeners that player data changed, since the purchase spent currency and
            // granted juice.
            PlayerDataChangedSignal.Dispatch();
            RemoveLoading();

            // The flag must be cleared before CloseAndReport, otherwise its in-flow guard would
            // return and the popup would stay open.
            _delayedDispatcher.Dispatch(() =>
            {
                _inPurchaceFlow = false;
                CloseAndReport(true);
            }, delay);
        }

        /// <summary>
        /// A failure only unblocks the popup. It stays open so the player can retry or close it.
        /// </summary>
        private void OnFailedPurchase(Response<ServerResponsePurchaseItem> response)
        {
            RemoveLoading();
            _inPurchaceFlow = false;
        }

        private void OnCloseButtonClicked()
        {
            CloseAndReport(false);
        }

        private void CloseAndReport(bool didPurchase)
        {
            if (_inPurchaceFlow)
            {
                return;
            }
            ReportClosed(didPurchase);

            MediatedPopupView.Close();
        }

        /// <summary>
        /// Runs on every show, so a reused view always reflects its current context. Example: a
        /// bundle whose first item has Amount 0, or whose Price is 0, closes the popup before the
        /// view is filled in.
        /// </summary>
        private void SetUpPopup()
        {
            if (MediatedPopupView == null)
            {
                return;
            }
            _context = MediatedPopupView.Context as OneClickBuyPopupContext;
            if (_context == null)
            {
                MediatedPopupView.Close();
                return;
            }
            _offeredItemsBundle = _context.Bundle;
            _offeredResource = (int)_offeredItemsBundle.Items.First().Amount;
            int bundlePrice = _offeredItemsBundle.Price;
            if (_offeredResource == 0 || bundlePrice == 0)
            {
                MediatedPopupView.Close();
                return;
            }
            // Affordability here only sets the price colour. The buy click checks the currency
            // again against RealPremiumCurrency.
            bool canAfford = ResourcesModel.CanPlayerAffordResource(new BKResource { PremiumCurrency = bundlePrice });

            MediatedPopupView.SetUpPopup(_offeredResource, bundlePrice.ToString(), canAfford);
        }

        private void OnShowPopup(PopupView popupView)
        {
            SetUpPopup();
        }

        /// <summary>
        /// Each guard closes with didPurchase false. If gems are short, the not-enough-gems flow
        /// starts first, so the player is sent toward getting more currency.
        /// </summary>
        private void OnBuyButtonClicked()
        {
            if (_inPurchaceFlow)
            {
                return;
            }
            if (!MissionQuestService.IsMissionActive)
            {
                CloseAndReport(false);
                return;
            }
            if (ResourcesModel.RealPremiumCurrency < _offeredItemsBundle.Price)
            {
                StartNotEnoughGemsSignal.Dispatch(BottomPanelViewType.None, false);
                CloseAndReport(false);
                MediatedPopupView.Close();
                return;
            }
            // The trigger is set before the request is dispatched, so billing analytics can
            // attribute the purchase to this popup.
            BillingAnalyticsReporter.SetPurchaseEventTrigger(PurchaseTriggerType.OneClickBuyJuice);
            StartPurchaseFlow();
            RequestItemPurchaseSignal.Dispatch(_offeredItemsBundle, PurchaseItemSourceType.Popup);
        }

        /// <summary>
        /// Clearing the token makes repeated calls harmless: only the first call after
        /// StartPurchaseFlow hides the overlay.
        /// </summary>
        private void RemoveLoading()
        {
            if (_loadingOverlayToken == null)
            {
                return;
            }
            LoadingOverlayManager.Hide(_loadingOverlayToken);
            _loadingOverlayToken = null;
        }

        private void StartPurchaseFlow()
        {
            // The overlay manager hands back a token, and RemoveLoading needs that token to hide
            // this overlay.
            LoadingOverlayManager.Show(OverlayType.Transparent, out _loadingOverlayToken);
            _inPurchaceFlow = true;
        }

        /// <summary>
        /// Closes the popup once the mission ends, because buying juice needs an active mission.
        /// </summary>
        private void OnMissionDataChanged()
        {
            if(!MissionQuestService.IsMissionActive)
            {
                CloseAndReport(false);
            }
        }
    }
}

/*
 * Drives the one-click popup that sells the rolls bundle offered when a player runs out of rolls.
 * When the view shows, the mediator reads the bundle from the popup's OutOfRollsPopupContext,
 * validates it and fills the view. A buy click shows a loading overlay, sets the in-purchase flag
 * and dispatches the purchase request. Success or failure comes back through the post-purchase
 * signals, which clear the overlay and the flag; success also plays resource fly animations,
 * closes the popup after a short delay and may start party mode. Close and back are ignored while
 * a purchase is in flight, and each close through CloseAndReport or back sends an analytics event.
 */
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Billing.Analytics;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.PartyMode;
using BoardKings.Player.Signals;
using BoardKings.Shop;
using BoardKings.TrainSystem;
using BoardKings.Utils;
using MideRel.Extensions;
using MideRel.ServerComms.GameServerComms;
using System;
using UnityEngine;

using BoardKings.Utils.DelayDispatch;

namespace BoardKings.GUI.Popup.OneClickBuy
{
    public class PopupOneClickBuyRollsMediator : BasePopupMediator
    {
        /// <summary>
        /// Upper bound on how many resource icons one purchased item animates: 50 bought rolls
        /// still show 20 flying icons, while the real amount granted is unaffected.
        /// </summary>
        private const int MAX_A_TO_B_ITEMS = 20;
        /// <summary>
        /// Seconds the popup stays open after a purchase that returned items, giving the fly
        /// animations time to start from the price label.
        /// </summary>
        private const float DELAY_BEFORE_POPUP_CLOSE = 0.5f;

        /// <summary>
        /// True from the buy click until a success or failure callback; while set, buy, close and
        /// back requests are dropped.
        /// </summary>
        private bool _inPurchaceFlow;
        /// <summary>
        /// Bundle taken from the popup context in SetUpPopup; the purchase request, the close
        /// analytics and the party credentials all read it.
        /// </summary>
        private ItemsBundle _offeredRollsItemsBundle;
        /// <summary>
        /// Token returned by the overlay manager when the loading overlay is shown, kept so that
        /// same overlay can be hidden; null when none is showing.
        /// </summary>
        private string _loadingOverlayToken;
        private int _offeredRollsAmount;

        [Inject]
        public PopupOneClickBuyRollsView MediatedPopupView { get; private set; }
        [Inject]
        public RequestItemPurchaseSignal RequestItemPurchaseSignal { get; private set; }
        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; private set; }
        [Inject]
        public PostFailedItemPurchaseSignal PostFailedItemPurchaseSignal { get; private set; }
        [Inject]
        public IOverlayManager LoadingOverlayManager { get; private set; }
        [Inject]
        public IBoardModel BoardModel { get; private set; }
        [Inject]
        public IShopModel ShopModel { get; private set; }
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }
        [Inject]
        public ShopResourceBoughtSignal ShopResourceBoughtSignal { get; private set; }
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject]
        public IBillingAnalyticsReporter BillingAnalyticsReporter { get; private set; }
        [Inject]
        public IPartyModeService PartyModeService { get; private set; }

        protected override PopupType PopupType => PopupType.OneClickBuyRolls;
        protected override PopupView MediatedBasePopupView => MediatedPopupView;

        protected override void OnPopupShown(PopupView source)
        {
            base.OnPopupShown(source);
            BKAnalyticsEventTransactionPopupOpened openedEvent = new BKAnalyticsEventTransactionPopupOpened(PopupType);
            BKAnalyticsManager.SendSessionEvent(openedEvent);
        }

        public override void OnEnabled()
        {
            base.OnEnabled();
            // Purchase result listeners exist only while the mediator is enabled and are removed
            // again in OnDisabled.
            PostSuccessfulItemPurchaseSignal.AddListener(OnSuccessfulPurchase);
            PostFailedItemPurchaseSignal.AddListener(OnFailedPurchase);
        }

        public override void OnDisabled()
        {
            PostSuccessfulItemPurchaseSignal.RemoveListener(OnSuccessfulPurchase);
            PostFailedItemPurchaseSignal.RemoveListener(OnFailedPurchase);
            base.OnDisabled();
        }

        public override void OnRegister()
        {
            base.OnRegister();
            // View listeners are tied to registration rather than enabling, so clicks and the show
            // event are handled for the mediator's whole registered lifetime.
            MediatedPopupView.BuyClickedSignal.AddListener(OnBuyButtonClicked);
            MediatedPopupView.CloseClickedSignal.AddListener(OnCloseButtonClicked);
            MediatedPopupView.OnShow.AddListener(OnShowPopup);
        }

        public override void OnRemove()
        {
            MediatedPopupView.OnShow.RemoveListener(OnShowPopup);
            MediatedPopupView.BuyClickedSignal.RemoveListener(OnBuyButtonClicked);
            MediatedPopupView.CloseClickedSignal.RemoveListener(OnCloseButtonClicked);
            base.OnRemove();
        }

        protected override void OnBackClicked()
        {
            // Back is swallowed mid-purchase so the popup cannot close before the purchase result
            // arrives.
            if (_inPurchaceFlow)
                return;
            ReportClosed(false);
            base.OnBackClicked();
        }

        private void ReportClosed(bool didPurchase)
        {
            // A purchase is reported as NetworkSuccess and anything else as a plain close; price,
            // offered amount and package ID come from the bundle set in SetUpPopup.
            PopupActionType action = didPurchase ? PopupActionType.NetworkSuccess : PopupActionType.Close;
            BKAnalyticsEventTransactionPopupClosed closedEvent = new BKAnalyticsEventTransactionPopupClosed(
                PopupType,
                action,
                _offeredRollsItemsBundle.Price,
                _offeredRollsAmount,
                _offeredRollsItemsBundle.JellyPackageID);
            BKAnalyticsManager.SendSessionEvent(closedEvent);
        }

        private void OnSuccessfulPurchase(ItemsBundle bundle, List<PurchasedItem> resources, int newPremiumCurrencyCount)
        {
            // Overload without a transaction ID forwards null, which then reaches the party mode
            // credentials.
            OnSuccessfulPurchase(bundle, resources, newPremiumCurrencyCount, null);
        }

        private void OnSuccessfulPurchase(ItemsBundle bundle, List<PurchasedItem> resources, int newPremiumCurrencyCount, string transactionId)
        {
            // Delay stays 0 when the purchase returned no resources, so the popup closes without
            // waiting for animations.
            float animationDelay = 0f;
            if (!resources.IsNullOrEmpty())
            {
                animationDelay = DELAY_BEFORE_POPUP_CLOSE;

                foreach (PurchasedItem purchasedItem in resources)
                {
                    // Each purchased item starts a visual resource transfer from the price label,
                    // with its icon count capped and its resource type mapped from the purchase
                    // item type.
                    ShopResourceBoughtSignalContext signalData = new ShopResourceBoughtSignalContext
                    {
                        ResourceVisualAmount = Math.Min(purchasedItem.Amount, MAX_A_TO_B_ITEMS),
                        WorldPosition = MediatedPopupView.PriceLabelPosition,
                        Type = purchasedItem.ItemType.GetResourceChangeTypeFromPurchaseItemType()
                    };
                    ShopResourceBoughtSignal.Dispatch(signalData);
                }
            }

            // Player data listeners are told to refresh before the overlay is removed and the
            // popup closes.
            PlayerDataChangedSignal.Dispatch();
            RemoveLoading();
            DelayedDispatcher.Dispatch(() =>
            {
                // The flag must be cleared first, because CloseAndReport returns early while a
                // purchase is in flight and the popup would otherwise stay open.
                _inPurchaceFlow = false;
                CloseAndReport(true);

                // Party mode starts only on the player's own board and when not on a train, using
                // the bundle's package ID and the transaction ID, which is null when the shorter
                // overload was called.
                if (BoardModel.IsOwnBoard && !TrainSystemService.IsOnTrain)
                {
                    PartyModeService.SetPartyCredentials(bundle.JellyPackageID, transactionId);
                    PartyModeService.StartParty();
                }
            }, animationDelay);
        }

        private void OnFailedPurchase(Response<ServerResponsePurchaseItem> response)
        {
            // On failure the popup stays open with the flag cleared, so the player can buy again
            // or close it; no close event is sent here.
            RemoveLoading();
            _inPurchaceFlow = false;
        }

        private void OnCloseButtonClicked()
        {
            CloseAndReport(false);
        }

        private void CloseAndReport(bool didPurchase)
        {
            // Closing mid-purchase is ignored; OnSuccessfulPurchase clears the flag before it
            // calls here.
            if(_inPurchaceFlow)
            {
                return;
            }

            ReportClosed(didPurchase);
            MediatedPopupView.Close();
        }

        private void SetUpPopup()
        {
            // Returns quietly without a view, but closes the popup when it was shown without a
            // context, since there is then no bundle to offer.
            if(MediatedPopupView == null)
            {
                return;
            }

            if(MediatedPopupView.Context == null)
            {
                MediatedPopupView.Close();
                return;
            }

            // The context is cast directly, so it must be an OutOfRollsPopupContext; any other
            // context type throws an InvalidCastException.
            _offeredRollsItemsBundle = ((OutOfRollsPopupContext)MediatedPopupView.Context).RollsBundle;

            // Sums the resources granted by every bundle item, so two items yield one BKResource
            // holding the total of both.
            BKResource resourceAmount = new BKResource();
            foreach(var item in _offeredRollsItemsBundle.Items)
            {
                resourceAmount = resourceAmount +  BKResourceUtils.GetPurchasedItemResources(item.ItemType, item.Amount);
            }

            string price = _offeredRollsItemsBundle.FormattedPrice;
            // A bundle that grants nothing or has no formatted price is not offered; the popup
            // closes instead.
            if (resourceAmount.IsZero || price.IsNullOrEmpty())
            {
                MediatedPopupView.Close();
                return;
            }

            // Null minutes tells the view to hide the steal protection text and badges.
            int? minutes = null;
            if (ShopModel.ShouldShowStealProtection && _offeredRollsItemsBundle.HasProtection)
            {
                // Bundle-specific minutes win when positive, otherwise the shop default applies:
                // ProtectionInMinutes 0 with a default of 120 gives 120.
                int protection = (_offeredRollsItemsBundle.ProtectionInMinutes > 0) ? _offeredRollsItemsBundle.ProtectionInMinutes : ShopModel.DefaultStealProtectionTime;
                minutes = protection;
            }
           
            MediatedPopupView.SetUpPopup(resourceAmount, price, _offeredRollsItemsBundle.PartyModeEnabled, minutes);
        }

        private void OnShowPopup(PopupView popupView)
        {
            SetUpPopup();
        }

        private void OnBuyButtonClicked()
        {
            // Repeated clicks while a request is pending are dropped, so only one purchase request
            // is sent per flow.
            if(_inPurchaceFlow)
            {
                return;
            }

            // Billing analytics gets its trigger before the overlay and the request dispatch, so
            // it is already set when the purchase is handled.
            BillingAnalyticsReporter.SetPurchaseEventTrigger(PurchaseTriggerType.OneClickBuyRolls);
            StartPurchaseFlow();
            RequestItemPurchaseSignal.Dispatch(_offeredRollsItemsBundle, PurchaseItemSourceType.Popup);
        }

        private void RemoveLoading()
        {
            // Calling again is a no-op: this check and the reset below keep the overlay from being
            // hidden twice.
            if(_loadingOverlayToken == null)
            {
                return;
            }

            LoadingOverlayManager.Hide(_loadingOverlayToken);
            _loadingOverlayToken = null;
        }

        private void StartPurchaseFlow()
        {
            // The overlay is shown before the flag is set; RemoveLoading later hides it by the
            // token written here.
            LoadingOverlayManager.Show(OverlayType.Transparent, out _loadingOverlayToken);
            _inPurchaceFlow = true;
        }
    }
}

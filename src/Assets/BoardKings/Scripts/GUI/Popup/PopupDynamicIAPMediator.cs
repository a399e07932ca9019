/*
 * Drives the dynamic in-app purchase popup: it reacts to its view, routes button presses to
 * navigation or purchase, and handles the purchase result. OnInitialize makes the background close
 * the popup and hands services to the view. Once the view dispatches OnPromotionPopupViewReady
 * with the promotion, OnPopupOpen sends the open analytics event, binds each button by name and
 * subscribes to the purchase success and failure signals. A purchase button navigates with the
 * offer's item bundle and then stays locked until a failure or a new open. ClosePopup removes the
 * subscriptions, closes the view and sends the close analytics event.
 */
using System;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Billing.Analytics;
using BoardKings.DynamicPrize;
using BoardKings.Economy;
using BoardKings.GUI.Shop.Communication.Data;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using BoardKings.Navigation;
using BoardKings.Promotion;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Stickerbook.Signals;
using BoardKings.Types;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.ServerComms.GameServerComms;
using StickerSystem.Services;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.Popup
{
    public class PopupDynamicIAPMediator : BasePopupMediator
    {
        /// <summary>
        /// Element name bound to OnCloseClicked, so tapping the background closes the popup.
        /// </summary>
        private const string BACKGROUND_NAME = "background";

        /// <summary>
        /// Seconds to wait before publishing the DynamicIAP event after a purchase.
        /// </summary>
        private const float SHOW_PARTY_DELAY = 1.5f;

        /// <summary>
        /// Seconds to wait before publishing the sticker pack promotion event. When stickers are
        /// present, the two delays run one after the other, giving 3 seconds before the DynamicIAP
        /// event.
        /// </summary>
        private const float SHOW_STICKERS_DELAY = 1.5f;

        private IJellyLogger _logger;

        private PromotionWrapper _promotionWrapper;
        /// <summary>
        /// LogicalName of the last pressed button. It is reported in the close event and then
        /// reset.
        /// </summary>
        private string _selectedButtonLogicalName;

        /// <summary>
        /// Blocks repeat purchase navigation. It is cleared when a purchase starts and set again on
        /// failure or when the popup opens.
        /// </summary>
        private bool isBuyButtonActive = true;

        [Inject]
        public PopupDynamicIAPView PopupDynamicIAPView { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public INavigationService NavigationService { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public IBillingAnalyticsReporter BillingAnalyticsReporter { get; private set; }

        [Inject]
        public IBKEventService BKEventService { get; private set; }

        [Inject]
        public PromotionStickerResponseHandler PromotionStickerResponseHandler { get; private set; }

        [Inject]
        public IHyperPowerService HyperPowerService { get; private set; }

        [Inject]
        public IStickerBookService StickerBookService { get; private set; }

        [Inject]
        public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }

        [Inject]
        public IShopModel ShopModel { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; set; }

        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; set; }

        [Inject]
        public PostFailedItemPurchaseSignal PostFailedItemPurchaseSignal { get; set; }

        [Inject]
        public ShopResourceBoughtSignal ShowVisualFXAppearingResourcesAtoB { get; set; }

        [Inject]
        public SpecialOfferUpdateSignal SpecialOfferUpdateSignal { get; private set; }

        protected override PopupType PopupType => PopupType.DynamicIAP;

        protected override PopupView MediatedBasePopupView => PopupDynamicIAPView;

        protected override void OnInitialize()
        {
            // The logger is created first because the view's Initialize receives it.
            _logger = BKLoggingService.GetLogger(GetType().Name);

            // All per-promotion setup waits for the view's ready signal, which carries the
            // promotion being shown.
            PopupDynamicIAPView.OnPromotionPopupViewReady.AddListener(OnPopupOpen);

            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetOnClick(BACKGROUND_NAME, OnCloseClicked);
            popupConfig.ApplyToPopup(PopupDynamicIAPView);

            PopupDynamicIAPView.AdjustUIToScreenSize(CanvasScreenManager);
            // The view needs these services before it is shown, because its show handler uses the
            // shop model and the logger.
            PopupDynamicIAPView.Initialize(HyperPowerService, StickerBookService, StickerBookAssetProvider, ShopModel, _logger);
        }

        protected override void OnBackClicked()
        {
            OnCloseClicked();
        }

        /// <summary>
        /// Goes through ButtonClicked as a ClosePopup action, which does nothing until a promotion
        /// has opened.
        /// </summary>
        private void OnCloseClicked()
        {
            ButtonClicked(new PromotionButton { PopupAction = NavigationActionType.ClosePopup });
        }

        private void OnPopupOpen(PromotionWrapper promotionWrapper)
        {
            // Stored for all later handlers; ButtonClicked ignores input until this is set.
            _promotionWrapper = promotionWrapper;

            var openDynamicIAP = new BKAnalyticsEventOpenDynamicIAP(_promotionWrapper.Data.PromoPopupID,
                _promotionWrapper.TriggerBy, _promotionWrapper.Data.PromoDescription);
            BKAnalyticsManager.SendSessionEvent(openDynamicIAP, false);

            AddButtonsFunctionality();

            // Subscribed on every open and removed again in ClosePopup.
            PostSuccessfulItemPurchaseSignal.AddListener(OnSuccessfulPurchase);
            PostFailedItemPurchaseSignal.AddListener(OnFailedPurchase);

            // Re-enabled on each open so a new showing can start a purchase.
            isBuyButtonActive = true;
        }

        /// <summary>
        /// A failed purchase leaves the popup open and lets the player try again.
        /// </summary>
        private void OnFailedPurchase(Response<ServerResponsePurchaseItem> response)
        {
            isBuyButtonActive = true;
        }

        private void OnSuccessfulPurchase(SuccessfulPurchaseData purchaseData)
        {
            // Only a purchase of this popup's package is handled; other purchases that reach the
            // signal are ignored.
            if (_promotionWrapper.Data.ItemBundle.JellyPackageID == purchaseData.ItemBundle.JellyPackageID)
            {
                // Closing first removes the purchase listeners and sends the close event, before
                // the offer update and effects run.
                ClosePopup(NavigationActionType.HyperPowerPlaceBankroll);

                SpecialOfferData offerData = PopupDynamicIAPView.offerDataForPopup;

                // A one-time offer is replaced by the follow-up offer named in the purchase, or by
                // null when none is given.
                if (offerData.IsOneTime)
                {
                    SpecialOfferData updatedSpecialOffer = null;

                    if (purchaseData.NewSpecialOffer != null)
                    {
                        updatedSpecialOffer = ShopModel.GetSpecialOfferByName(purchaseData.NewSpecialOffer.Name);
                    }

                    ShopModel.UpdateSpecialOffer(updatedSpecialOffer, true);
                }

                NavigationService.SetUpNavigationOffer(null);
                SpecialOfferUpdateSignal.Dispatch();

                // Gathered from this object's children so each purchased type can be matched to
                // the item shown for it.
                var resourceItems = GetComponentsInChildren<DynamicPrizeResourceItem>();

                foreach (PurchasedItem purchasedItem in purchaseData.PurchasedItems)
                {
                    // The first item with the same type is used. A purchased type with no matching
                    // item plays no effect.
                    DynamicPrizeResourceItem item =
                        Array.Find(resourceItems, (element) => element.ItemType == purchasedItem.ItemType);

                    if (item != null)
                    {
                        // The particle count is the purchased amount scaled by the view's ratio
                        // for that type.
                        var particleAmount = PopupDynamicIAPView.GetParticleAmount(purchasedItem.ItemType, purchasedItem.Amount);
                        PlaySuccessfulPurchaseEffects(item.gameObject.transform.position, purchasedItem.ItemType, particleAmount);
                    }
                }

                if (_promotionWrapper != null && _promotionWrapper.Data != null &&
                    !_promotionWrapper.Data.Stickers.IsNullOrEmpty())
                {
                    // Sticker packs are registered with the promotion's serial number before the
                    // sticker event is published.
                    PromotionStickerResponseHandler.RegisterPacks(_promotionWrapper.Data.Stickers, _promotionWrapper.SerialNumber);

                    DelayedDispatcher stickerReasonDelayHandler = new DelayedDispatcher();
                    // The sticker event fires after SHOW_STICKERS_DELAY, and only then does the
                    // party delay start, so the DynamicIAP event always comes after it.
                    stickerReasonDelayHandler.DelayedPromise(SHOW_STICKERS_DELAY).Finally(() =>
                    {
                        BKEventService.PublishEvent(BKEventType.TriggerStickerPackPromotion);
                        ShowPartyDelay(SHOW_PARTY_DELAY);
                    });
                }
                else
                {
                    ShowPartyDelay(SHOW_PARTY_DELAY);
                }
            }
        }

        private bool AreSpecialOffersTheSame(SpecialOfferData first, SpecialOfferData second)
        {
            if (first == null && second == null)
            {
                return true;
            }

            return first != null && second != null && first.Name == second.Name;
        }

        /// <summary>
        /// Publishes the DynamicIAP event after the given number of seconds; each call uses its own
        /// dispatcher.
        /// </summary>
        private void ShowPartyDelay(float delay)
        {
            DelayedDispatcher partyReasonDelayHandler = new DelayedDispatcher();
            partyReasonDelayHandler.DelayedPromise(delay).Finally(() =>
            {
                BKEventService.PublishEvent(BKEventType.DynamicIAP);
            });
        }

        /// <summary>
        /// Dispatches a resource-bought signal from the item's world position, after converting the
        /// purchase item type to the matching resource change type.
        /// </summary>
        private void PlaySuccessfulPurchaseEffects(Vector3 effectOrigin, PurchaseItemType itemType, long particleAmount)
        {
            var context = new ShopResourceBoughtSignalContext()
            {
                ResourceVisualAmount = particleAmount,
                WorldPosition = effectOrigin,
                Type = BKResourceUtils.GetResourceChangeTypeFromPurchaseItemType(itemType)
            };

            ShowVisualFXAppearingResourcesAtoB.Dispatch(context);
        }

        private void AddButtonsFunctionality()
        {
            // Button images and Data.Buttons are read in parallel by index, so Data.Buttons must
            // have at least as many entries as ButtonImages.
            PromotionButtonImageData[] sprites = _promotionWrapper.ButtonImages;

            PopupConfig popupConfig = new PopupConfig();

            for (int i = 0; i < sprites.Length; i++)
            {
                // Copied into a loop-local variable so each click handler keeps its own button
                // data.
                var buttonData = _promotionWrapper.Data.Buttons[i];
                popupConfig.SetOnClick(sprites[i].ButtonName, () => { ButtonClicked(buttonData); });
            }

            popupConfig.ApplyToPopup(PopupDynamicIAPView);
        }

        private void ButtonClicked(PromotionButton promotionButton)
        {
            // NoButton entries are for display only and never act.
            if (promotionButton.PopupAction == NavigationActionType.NoButton)
            {
                return;
            }

            if (_promotionWrapper == null)
            {
                return;
            }

            // An empty logical name is stored as null.
            _selectedButtonLogicalName = promotionButton.LogicalName.IsNullOrEmpty()
                ? null
                : promotionButton.LogicalName;

            // When the promotion was opened from a navigation button, close and promotion actions
            // just close the popup without navigating.
            if (_promotionWrapper.TriggerBy == PromotionTriggerByType.NavigationBtn &&
                (promotionButton.PopupAction == NavigationActionType.ClosePopup ||
                 promotionButton.PopupAction == NavigationActionType.Promotion))
            {
                ClosePopup(promotionButton.PopupAction);
                return;
            }

            if (promotionButton.PopupAction == NavigationActionType.InAppPurchase ||
                promotionButton.PopupAction == NavigationActionType.ItemBundlePurchase)
            {
                // Only the first press starts a purchase. The popup stays open, waiting for the
                // success or failure signal.
                if (isBuyButtonActive)
                {
                    isBuyButtonActive = false;
                    BillingAnalyticsReporter.SetPurchaseEventTrigger(PurchaseTriggerType.ByMePopup);

                    // Purchases navigate with the item bundle that the view took from the special
                    // offer.
                    NavigationService.Navigate(promotionButton.PopupAction, NavigationSourceType.Promotion,
                        _promotionWrapper.Data.ItemBundle);
                }

                return;
            }

            // Any other action navigates with the button's redirect URL and then closes the popup.
            NavigationService.Navigate(promotionButton.PopupAction, NavigationSourceType.Promotion,
                promotionButton.ButtonRedirectURL);
            ClosePopup(promotionButton.PopupAction);
        }

        private void ClosePopup(NavigationActionType? promotionalPopupAction)
        {
            // Removed first so that a purchase result arriving after closing is not handled by
            // this popup.
            PostSuccessfulItemPurchaseSignal.RemoveListener(OnSuccessfulPurchase);
            PostFailedItemPurchaseSignal.RemoveListener(OnFailedPurchase);

            // True when the active or login navigation offer points at a promotion; in that case
            // the textures are kept.
            bool isNavigateOffer = (NavigationService.ActiveNavigationOffer != null &&
                    NavigationService.ActiveNavigationOffer.NavigationAction == NavigationActionType.Promotion) ||
                (NavigationService.LoginNavigationOffer != null &&
                    NavigationService.LoginNavigationOffer.NavigationAction == NavigationActionType.Promotion);

            // Textures are destroyed only when no promotion navigation offer is pending and the
            // promotion is not reusable.
            if (!isNavigateOffer &&
                !_promotionWrapper.IsReusable)
            {
                PopupDynamicIAPView.DisposeAssets();
            }

            // The view is closed before the analytics event is sent; that event still reads the
            // promotion data.
            PopupDynamicIAPView.Close();
            SendPopupClosedAnalyticsEvent(promotionalPopupAction);
        }

        private void SendPopupClosedAnalyticsEvent(NavigationActionType? promotionalPopupAction)
        {
            var closeDynamicIAP = new BKAnalyticsEventCloseDynamicIAP(promotionalPopupAction,
                _promotionWrapper.Data.PromoPopupID,
                _promotionWrapper.TriggerBy, _promotionWrapper.Data.PromoDescription,
                _promotionWrapper.Data.DynamicPrize, _selectedButtonLogicalName);
            BKAnalyticsManager.SendSessionEvent(closeDynamicIAP, false);

            // Reset so a later close does not report a stale button name.
            _selectedButtonLogicalName = null;
        }
    }
}

/*
 * Mediates the shop panel. OpenShop rebuilds the view from ShopModel, starts the sale ticker when
 * enabled, reports the opening and listens for successful purchases until CloseShop. Clicking an
 * affordable item shows a loading overlay and dispatches RequestItemPurchaseSignal. The reply
 * arrives as a success or failure signal that hides the overlay. Each success plays effects and
 * adds to per-visit statistics, which CloseShop sends to analytics before clearing them. The
 * failure listener lasts from OnRegister to OnRemove; the success listener lasts only while the
 * shop is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Economy;
using BoardKings.GameCamera;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.UICanvas;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Promotion;
using BoardKings.Shop;
using BoardKings.Timing.Timer;
using MideRel.Logs;
using BoardKings.Game.DisplayManager;
using MideRel.ServerComms.GameServerComms;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.Shop
{
    public class ShopMediator : Mediator, IShopPanelDisplayer
    {
        private const string LOGGER_PREFIX = "Shop";

        [Inject]
        public IPlayerModel PlayerModel { get; set; }
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }
        [Inject]
        public ISFXManager SFXManager { get; set; }
        [Inject]
        public IRootCameraController RootCameraController { get; set; }
        [Inject]
        public IMainUICanvas MainUICanvas { get; set; }
        [Inject]
        public IShopModel ShopModel { get; private set; }
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public OpenShopSignal OpenShopSignal { get; set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; set; }

        [Inject]
        public PostFailedItemPurchaseSignal PostFailedItemPurchaseSignal { get; set; }
        [Inject]
        public RequestItemPurchaseSignal RequestItemPurchaseSignal { get; set; }

        [Inject]
        public IOverlayManager LoadingOverlayManager { get; private set; }


        [Inject]
        public ShopView MediatedShopView { get; set; }
        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        [Inject]
        public IPromotionManager PromotionManager { get; set; }

        [Inject]
        public IBackManager BackManager { get; private set; }

        [Inject]
        public ShopDidDisappearSignal ShopDidDisappearSignal { get; private set; }


        /// <summary>
        /// When false, OpenShop returns at once, so no panel, statistics or analytics happen.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
        /// <summary>
        /// Filled by the overlay manager when an item is clicked and passed back to Hide when the
        /// reply arrives.
        /// </summary>
        private string _loadingOverlayToken;
        /// <summary>
        /// Null whenever no ticker runs; StopTickerTimer checks this before stopping.
        /// </summary>
        private Timer _tickerTimer;
        /// <summary>
        /// Computed once when login settings arrive. It stays false if they never arrive or carry
        /// no sale settings.
        /// </summary>
        private bool _shouldShowSaleTimer;
        private OpenShopSourceType _openShopSource;
        /// <summary>
        /// Exists only between StartShopping and StopShopping; LogShopping writes into it on every
        /// success.
        /// </summary>
        private ShoppingStatisticsData _shoppingStatisticsData;
        private bool _isActive = true;
        

        /// <summary>
        /// Runs after injection, so the injected DisplayManager is available to register this
        /// mediator as the shop panel displayer.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            DisplayManager.RegisterDisplayer<IShopPanelDisplayer>(this);
        }

        public override void OnRegister()
        {
            base.OnRegister();

            OpenShopSignal.AddListener(OpenShop);

            PostFailedItemPurchaseSignal.AddListener(OnFailedPurchase);
            // AddOnce means the sale flag is computed from the first settings only.
            LoginSettingsModel.LoginSettingsReadySignal.AddOnce(OnLoginSettingsReady);

            
            MediatedShopView.OnShopItemClick += OnShopItemClick;
            MediatedShopView.OnShopCloseButtonClick += CloseShop;
            // Builds the view once at registration; OpenShop rebuilds it on every open.
            InitializeShopView();
        }

        private void OnLoginSettingsReady()
        {
            if (LoginSettingsModel.LoginSettings.SaleSettings == null)
            {
                return;
            }

            var isSaleEnabled = LoginSettingsModel.LoginSettings.SaleSettings.SaleEnabled;
            var showSaleTimer = LoginSettingsModel.LoginSettings.SaleSettings.ShowSaleTimer;
            // A remaining time of zero or less counts as over; for example, a sale that ended a
            // minute ago gives a negative span.
            var isSaleOver = LoginSettingsModel.TimeToSaleEnd() <= TimeSpan.Zero;

            // All three conditions must hold: sale enabled, timer display on, and time left.
            _shouldShowSaleTimer = isSaleEnabled && showSaleTimer && !isSaleOver;
        }

        

        /// <summary>
        /// Called every time the shop is opening in case items or sale status has changed
        /// </summary>
        private void InitializeShopView()
        {
            MediatedShopView.Initialize(PlaySuccessfulPurchaseEffects,
                ShopModel.ShopItems.ToArray(), BKLoggingService.GetLogger(LOGGER_PREFIX));
        }

        /// <summary>
        /// Removes the handlers and listeners that OnRegister added.
        /// </summary>
        public override void OnRemove()
        {
            MediatedShopView.OnShopCloseButtonClick -= CloseShop;
            MediatedShopView.OnShopItemClick -= OnShopItemClick;

            OpenShopSignal.RemoveListener(OpenShop);

            PostFailedItemPurchaseSignal.RemoveListener(OnFailedPurchase);

            base.OnRemove();
        }



        private void OnShopItemClick(ItemsBundle bundle)
        {
            // An unaffordable click does nothing: no overlay, no request, no sound.
            if (CanAffordShopItem(bundle) == false)
            {
                return;
            }

            // The overlay goes up before the request, and its token is kept for the success or
            // failure handler to hide it.
            LoadingOverlayManager.Show(OverlayType.Transparent, out _loadingOverlayToken);

            RequestItemPurchaseSignal.Dispatch(bundle, PurchaseItemSourceType.Store);
            SFXManager.Play("TapClick");
        }

        private bool CanAffordShopItem(ItemsBundle bundle)
        {
            // Affordable when the price is within the player's premium currency, or when IsInApp
            // is true, whatever the price. Price 50 with 40 currency fails unless IsInApp is true.
            // A null bundle always fails.
            return bundle != null && (bundle.Price <= PlayerModel.PremiumCurrency || bundle.IsInApp());
        }


        /// <summary>
        /// Given to the view as a callback. It maps the item's screen point from the UI camera into
        /// the main camera's world space, so particles burst over the clicked item.
        /// </summary>
        private void PlaySuccessfulPurchaseEffects(ShopItem shopItem, ParticleSystem effectParticleSystem, int particleAmount)
        {
            var mainUiCamera = MainUICanvas.Canvas.worldCamera;
            var itemPosition = shopItem.GetScreenPosition(mainUiCamera);
            // Unity's ScreenToWorldPoint reads z as the distance from the camera;
            // DefaultEffectDistance places the effect at that depth.
            var itemPositionWithCameraDistance = new Vector3(itemPosition.x, itemPosition.y, RootCameraController.DefaultEffectDistance);
            var effectPosition = RootCameraController.MainCamera.ScreenToWorldPoint(itemPositionWithCameraDistance);

            effectParticleSystem.transform.position = effectPosition;
            effectParticleSystem.Emit(particleAmount);
        }


        /// <summary>
        /// Subscribed only while the shop is open, so _shoppingStatisticsData exists when
        /// LogShopping runs.
        /// </summary>
        private void OnSuccessfulPurchase(ItemsBundle bundle, List<PurchasedItem> resources, int newPremiumCurrencyCount)
        {
            MediatedShopView.PlayPurchaseEffects(bundle, resources);
            
            LoadingOverlayManager.Hide(_loadingOverlayToken);

            SFXManager.Play("PremiumStorePurchase");

            LogShopping(bundle, resources);
        }

        private void OnFailedPurchase(Response<ServerResponsePurchaseItem> response)
        {
            // The token is null if no item was clicked yet, so Hide is skipped.
            if (_loadingOverlayToken != null)
            {
                LoadingOverlayManager.Hide(_loadingOverlayToken);
            }

            BKLoggingService.Log("Not Implemented", LogLevelType.Error);
        }

        /// <summary>
        /// Gets the signal of <see cref="OpenShopSignal"/> and opens the shop
        /// </summary>
        /// <param name="openShopSource">States which panel the shop was open with</param>
        /// <param name="shopItemToOpenWith">If not <see cref="Economy.PurchaseItemType.None"/> - this will detect which section should appear at start</param>
        private void OpenShop(OpenShopSourceType openShopSource, PurchaseItemType shopItemToOpenWith)
        {
            if(_isActive == false) { return; }
            // Must run before ReportOpened, which reads _openShopSource.
            StartShopping(openShopSource);

            // Rebuilds the view with the current items, so stock or sale changes since the last
            // open show up.
            InitializeShopView();
            MediatedShopView.InitializeProxy();

            if (_shouldShowSaleTimer)
            {
                StartTickerTimer();
            }

            MediatedShopView.ShowPanel();
            MediatedShopView.SnapToElement(shopItemToOpenWith);

            // Success handling is tied to an open shop; CloseShop removes this listener again.
            PostSuccessfulItemPurchaseSignal.AddListener(OnSuccessfulPurchase);
            SFXManager.Play("OpenPopup");
            ReportOpened();

            // The back action routes to the same CloseShop as the close button.
            BackManager.RegisterBack(MediatedShopView, CloseShop);
        }

        /// <summary>
        /// Undoes OpenShop. ReportClosed must run before StopShopping, because it reads the source
        /// and the statistics that StopShopping clears.
        /// </summary>
        private void CloseShop()
        {
            MediatedShopView.HidePanel();
            ShopDidDisappearSignal.Dispatch();

            PostSuccessfulItemPurchaseSignal.RemoveListener(OnSuccessfulPurchase);

            SFXManager.Play("ClosePopup");

            // The ticker is started only under the same flag; StopTickerTimer would also skip a
            // null timer.
            if(_shouldShowSaleTimer)
            {
                StopTickerTimer();
            }

            ReportClosed();
            StopShopping();

            BackManager.UnregisterBack(MediatedShopView);
        }

        /// <summary>
        /// Starts a fresh statistics object for each visit, so totals never carry over between
        /// openings.
        /// </summary>
        private void StartShopping(OpenShopSourceType openShopSource)
        {
            _openShopSource = openShopSource;
            _shoppingStatisticsData = new ShoppingStatisticsData();
        }

        /// <summary>
        /// Adds one purchase and the bundle price, recorded as PremiumCurrency spent for every
        /// bundle, and the summed granted resources. Example: a bundle priced 100 that grants 5000
        /// cash adds 100 premium spent and 5000 cash granted.
        /// </summary>
        private void LogShopping(ItemsBundle bundle, List<PurchasedItem> resources)
        {
            _shoppingStatisticsData.ItemsPurchased++;

            var sessionStatistics = new BKResource();
            sessionStatistics.PremiumCurrency = bundle.Price;
            _shoppingStatisticsData.ResourcesSpent += sessionStatistics;

            var totalResources = GetTotalResources(resources);
            _shoppingStatisticsData.GrantedResources += totalResources;

            // Session statistics get only the spent resources, and only during a session.
            if (BKAnalyticsManager.IsInSession)
            {
                BKAnalyticsManager.SessionStatistics.AddUsedResources(sessionStatistics);   
            }
        }

        private void StopShopping()
        {
            _openShopSource = OpenShopSourceType.None;
            _shoppingStatisticsData = null;
        }

        private void ReportOpened()
        {
            if (BKAnalyticsManager.IsInSession == false) { return; }

            BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventStoreOpened(_openShopSource, GetPromotionTriggeredByData()));
        }

        private void ReportClosed()
        {
            if (BKAnalyticsManager.IsInSession == false) { return; }

            BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventStoreClosed(_openShopSource, _shoppingStatisticsData, GetPromotionTriggeredByData()));
        }

        /// <summary>
        /// Returns null unless the shop was opened from the promotion popup; then it returns that
        /// popup's id.
        /// </summary>
        private string GetPromotionTriggeredByData()
        {
            string promoId = null;

            if (_openShopSource == OpenShopSourceType.PromotionPopup)
            {
                promoId = PromotionManager.PromotionPopupData.PromoPopupID;
            }

            return promoId;
        }

        /// <summary>
        /// Sums amounts by type. Two Cash items of 100 and 250 give Cash 350. Types not in the
        /// switch add nothing.
        /// </summary>
        private BKResource GetTotalResources(List<PurchasedItem> purchasedItems)
        {
            var totalResources = new BKResource();

            foreach (var itemPurchased in purchasedItems)
            {
                switch (itemPurchased.ItemType)
                {
                    case PurchaseItemType.Cash:
                        totalResources.Cash += itemPurchased.Amount;
                        break;
                    case PurchaseItemType.Keys:
                        totalResources.Keys += itemPurchased.Amount;
                        break;
                    case PurchaseItemType.Energy:
                        totalResources.Energy += itemPurchased.Amount;
                        break;
                    case PurchaseItemType.Premium:
                        totalResources.PremiumCurrency += itemPurchased.Amount;
                        break;
                }
            }

            return totalResources;
        }

        /// <summary>
        /// Stops any running ticker first, so only one exists. It also calls UpdateTimer once right
        /// away, so the countdown shows before the first timer callback.
        /// </summary>
        private void StartTickerTimer()
        {
            StopTickerTimer();

            UpdateTimer();
            _tickerTimer = TimerRunner.FireTimer(1, timer => { UpdateTimer(); });
        }

        private void UpdateTimer()
        {
            var remainingTime = LoginSettingsModel.TimeToSaleEnd();
            // When the sale has ended, the view applies the ending and the ticker stops, so the
            // ending is applied once per run.
            if (remainingTime <= TimeSpan.Zero)
            {
                MediatedShopView.ApplySaleEnding();
                StopTickerTimer();
            }
            else
            {
                MediatedShopView.UpdateSaleTicks(remainingTime);
            }
        }

        private void StopTickerTimer()
        {
            if (_tickerTimer == null) { return; }

            _tickerTimer.Stop();
            _tickerTimer = null;
        }
    }
}

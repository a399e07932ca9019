/*
 * Shows one dynamic IAP promotion: background image, resource prize, bonuses and buttons, all
 * built from the PromotionWrapper passed as the popup's Context. Initialize must be called with
 * the services before the popup is shown, because ShowPromotion, wired to OnShow in Start, looks
 * up the special offer in the shop model and logs through the logger. ShowPromotion writes the
 * offer's store bundle into the promotion data and builds the content once per open. It then
 * dispatches OnPromotionPopupViewReady so the mediator can bind the buttons. Close removes the
 * buttons and, for non-reusable promotions, the prize; DisposeAssets destroys the textures.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.HyperPowers.Data;
using BoardKings.LoginSettings;
using BoardKings.Navigation;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;
using BoardKings.Promotion;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Utils;
using MideRel.Logs;
using StickerSystem.Services;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Popup
{
    public class PopupDynamicIAPView : PopupView, IScreenUIAdjustable
    {
        [SerializeField] private RectTransform _uiContentContainerRect;

        [SerializeField] private Image _backgroundImageComponent;

        [SerializeField] private RectTransform _backgroundRectTransform;

        [SerializeField] private GameObject _bottonBasePrefab;

        [SerializeField] private GameObject _bottonBundlePrefab;

        [SerializeField] private GameObject _noBottonPrefab;

        [SerializeField] private GameObject _bottonInAppPrefab;

        [SerializeField] private Transform _buttonsHolder;

        [SerializeField] private DynamicIAPController _dynamicIAPController;

        [SerializeField] private DynamicIAPBonusesController _dynamicIAPBonusesController;
        
        private PromotionWrapper _promotionWrapper;

        private IHyperPowerService _hyperPowerService;
        private IStickerBookService _stickerBookService;
        private IStickerBookAssetProvider _stickerBookAssetProvider;
        private IShopModel _shopModel;
        private IJellyLogger _logger;
        
        /// <summary>
        /// Set after the content is built and reset in Close, so showing again without closing does
        /// not rebuild it.
        /// </summary>
        private bool _initialized;

        public readonly Signal<PromotionWrapper> OnPromotionPopupViewReady = new Signal<PromotionWrapper>();

        /// <summary>
        /// Offer matched to the shown popup; the mediator reads it after a purchase.
        /// </summary>
        public SpecialOfferData offerDataForPopup;

        /// <summary>
        /// Button instances created for the current showing; RemoveButtons destroys them.
        /// </summary>
        private List<BasePromotionButton> _buttons = new List<BasePromotionButton>();

        [SerializeField]
        [Tooltip("Set how much particles to emit per purchased resource unit")]
        private PurchaseItemParticleRatio[] _purchaseParticleEffectRatios = new PurchaseItemParticleRatio[0];

        [Serializable]
        private struct PurchaseItemParticleRatio
        {
            public PurchaseItemType ItemType;

            /// <summary>
            /// Multiplier applied to the purchased amount. Types with no entry get one particle per
            /// unit.
            /// </summary>
            public float ParticlesPerUnit;
        }

        protected override void Start()
        {
            // Registered before base.Start so ShowPromotion runs whenever the popup is shown.
            OnShow.AddListener(ShowPromotion);
            base.Start();
        }

        public void Initialize(IHyperPowerService hyperPowerService,
            IStickerBookService stickerBookService,
            IStickerBookAssetProvider stickerBookAssetProvider,
            IShopModel shopModel,
            IJellyLogger logger)
        {
            _hyperPowerService = hyperPowerService;
            _stickerBookService = stickerBookService;
            _stickerBookAssetProvider = stickerBookAssetProvider;
            _shopModel = shopModel;
            _logger = logger;
        }

        /// <summary>
        /// Destroys the background texture and every non-null button texture. The sprites still
        /// reference these textures afterwards, so this must only run when this promotion will not
        /// be shown again.
        /// </summary>
        public void DisposeAssets()
        {
            Destroy(_backgroundImageComponent.sprite.texture);

            for (int i = 0; i < _promotionWrapper.ButtonImages.Length; i++)
            {
                if (_promotionWrapper.ButtonImages[i].Sprite != null)
                {
                    Destroy(_promotionWrapper.ButtonImages[i].Sprite.texture);
                }
            }
        }

        /// <summary>
        /// Starts from one particle per unit and applies the first ratio listed for the type, cast
        /// down to a whole number. Example: 250 units at 0.1 give 25, and 7 units at 0.5 give 3.
        /// </summary>
        public long GetParticleAmount(PurchaseItemType itemType, long units)
        {
            long particleAmount = units;
            foreach (PurchaseItemParticleRatio itemRatio in _purchaseParticleEffectRatios)
            {
                if (itemRatio.ItemType == itemType)
                {
                    particleAmount = (long)(units * itemRatio.ParticlesPerUnit);
                    break;
                }
            }

            return particleAmount;
        }

        public override void Close()
        {
            base.Close();
            // Cleared so the next show rebuilds the background, prize and buttons.
            _initialized = false;

            RemoveButtons();
            CleanUpElements();

            // A reusable promotion keeps its prize items for the next showing.
            if (!_promotionWrapper.IsReusable)
            {
                RemoveDynamicPrize();
            }
        }

        public void ShowPromotion(PopupView popupView)
        {
            // Context must hold a PromotionWrapper, or the cast throws.
            _promotionWrapper = (PromotionWrapper) Context;
            offerDataForPopup = _shopModel.GetSpecialOfferByDynamicPopupID(_promotionWrapper.Data.PromoPopupID);

            // Without a matching special offer, the popup closes at once and the ready signal is
            // never sent, so the mediator binds nothing.
            if (offerDataForPopup == null)
            {
                Close();
                _logger.Log("No special offer data for Dynamic IAP {0}", MideRel.Logs.LogLevelType.Log, _promotionWrapper.Data.PromoPopupID);
                return;
            }

            // Replaces the promotion's bundle with the offer's store bundle. The button prices,
            // the purchase navigation and the mediator's package match all use this value.
            _promotionWrapper.Data.ItemBundle = offerDataForPopup.StoreBundle;
            
            if (_initialized == false)
            {
                SetDynamicPrize();
                // Old buttons are cleared before new ones are added, so each showing has exactly
                // one set.
                RemoveButtons();
                SetBackgroundImage();
                AddButtons();

                _initialized = true;
            }

            // Sent on every show, whether or not content was just built, so the mediator rebinds
            // the buttons each time.
            OnPromotionPopupViewReady.Dispatch(_promotionWrapper);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // The scale only ever shrinks the content: a GoldenAspectRatio of 1.25 gives 0.8,
            // while 0.8 would give 1.25 and is capped at 1.
            float scale = Mathf.Min(1f, 1f / canvasScreenManager.GoldenAspectRatio);
            _uiContentContainerRect.localScale = new Vector3(scale, scale, 1);
        }

        private void SetBackgroundImage()
        {
            FetchingImageData backgroundImageData = _promotionWrapper.BackgroundImage;

            _backgroundImageComponent.sprite = backgroundImageData.Sprite;
            // The background takes the texture's pixel size and is then offset by the promotion's
            // centre coordinates.
            _backgroundRectTransform.sizeDelta = new Vector2(backgroundImageData.Sprite.texture.width, backgroundImageData.Sprite.texture.height);

            Coordinates coordinates = _promotionWrapper.Data.CenterCoordinates;
            _backgroundRectTransform.anchoredPosition = new Vector2(coordinates.XOffset, coordinates.YOffset);
        }

        private void AddButtons()
        {
            PromotionButtonImageData[] sprites = _promotionWrapper.ButtonImages;
            
            // Data.Buttons is indexed alongside ButtonImages and must be at least as long.
            for (int i = 0; i < sprites.Length; i++)
            {
                PromotionButton buttonPromotionPopupData = _promotionWrapper.Data.Buttons[i];
                // None actions get no button object at all, unlike NoButton, which gets a
                // display-only one.
                if (buttonPromotionPopupData.PopupAction == NavigationActionType.None)
                {
                    continue;
                }

                PromotionButtonImageData buttonImageData = sprites[i];
                InitButton(buttonPromotionPopupData, buttonImageData);
            }
            
            // Runs once after all buttons exist, before the ready signal lets the mediator bind
            // clicks by button name.
            ForceCacheElements();
        }

        private void RemoveButtons()
        {
            foreach (var promotionButton in _buttons)
            {
                // Each button is unregistered by name and disabled before its object is destroyed.
                RemoveElement(promotionButton.ElementName);
                promotionButton.SetEnabled(false);
                Destroy(promotionButton.gameObject);
            }

            _buttons.Clear();
        }

        private void InitButton(PromotionButton buttonPromotionPopupData, PromotionButtonImageData buttonImageData)
        {
            switch (buttonPromotionPopupData.PopupAction)
            {
                // In-app buttons show the store bundle's formatted price; bundle buttons show the
                // gem price instead.
                case NavigationActionType.InAppPurchase:
                    var iapButton = CreateButton<InAppPromotionButton>(_bottonInAppPrefab);
                    iapButton.InitPromotionButton(buttonPromotionPopupData.ButtonCoordinates, buttonImageData.ButtonName,
                        buttonImageData.Sprite, _promotionWrapper.Data.ItemBundle.FormattedPrice);
                    _buttons.Add(iapButton);
                    break;
                case NavigationActionType.ItemBundlePurchase:
                    var bundleButton = CreateButton<BundlePromotionButton>(_bottonBundlePrefab);
                    bundleButton.InitPromotionButton(buttonPromotionPopupData.ButtonCoordinates,
                        buttonImageData.ButtonName,
                        buttonImageData.Sprite, _promotionWrapper.Data.GemPriceForItemBundle);
                    _buttons.Add(bundleButton);
                    break;
                case NavigationActionType.NoButton:
                    var noButton = CreateButton<BasePromotionButton>(_noBottonPrefab);
                    noButton.InitPromotionButton(buttonPromotionPopupData.ButtonCoordinates, buttonImageData.ButtonName, buttonImageData.Sprite);
                    _buttons.Add(noButton);
                    break;
                default:
                    var button = CreateButton<BasePromotionButton>(_bottonBasePrefab);
                    button.InitPromotionButton(buttonPromotionPopupData.ButtonCoordinates, buttonImageData.ButtonName, buttonImageData.Sprite);
                    _buttons.Add(button);
                    break;
            }
        }

        private void AddButtonToButtonsContainer(GameObject buttonObject)
        {
            // Parenting with worldPositionStays set to false keeps the prefab's local layout, and
            // the scale is reset to one inside the holder.
            buttonObject.transform.SetParent(_buttonsHolder, false);
            buttonObject.transform.localScale = Vector3.one;
        }

        private T CreateButton<T>(GameObject Prefab)
        {
            // The prefab must carry a T component for the caller's init call to work.
            GameObject buttonInstance = Instantiate(Prefab);
            AddButtonToButtonsContainer(buttonInstance);
            return buttonInstance.GetComponent<T>();
        }

        private void SetDynamicPrize()
        {
            // Both prize controllers read the store bundle set in ShowPromotion; the bonuses also
            // need the services passed to Initialize.
            _dynamicIAPController.SetResourcesFromItemBundle(_promotionWrapper.Data.ItemBundle);
            _dynamicIAPBonusesController.Initialize(_promotionWrapper.Data.ItemBundle,
                _hyperPowerService.HyperPowerSettings.BannerData, _stickerBookService, _stickerBookAssetProvider, _logger);
        }

        /// <summary>
        /// Called from Close only for promotions that are not reusable.
        /// </summary>
        private void RemoveDynamicPrize()
        {
            _dynamicIAPController.RemoveDynamicPrize();
        }
    }
}

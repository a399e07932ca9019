/*
 * A reusable scroll-list row that shows one landmark model: its texts, prices, sale badge, image,
 * tile indicators and card buttons. Initialize binds the model, subscribes to its PropertyChanged
 * and builds the whole view through InternalInitialize. Later model changes reach the card and the
 * button driver through OnPropertyChanged. Reset unsubscribes and clears the view so the row can
 * be bound to another model. The bound model and _lastButtonState are shared by every handler, and
 * the card and button animations are rebuilt on the next OnEnable after the object is disabled.
 */
using BoardKings.GUI.Shop;
using BoardKings.Utils;
using MideRel.Extensions;
using MideRel.UI.DynamicScrollList;
using RSG;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Landmarks.UI
{
    /// <summary>
    /// Rows are recycled by the dynamic list, so each Initialize must be paired with a Reset before
    /// the row is bound again.
    /// </summary>
    public class LandmarkListItem : MonoBehaviour, IDynamicListItem
    {
        [SerializeField]
        private Image _landmarkImage;

        [SerializeField]
        private LandmarkCard _landmarkCard;

		[SerializeField]
		private GameObject _spriteLoadingIndicator;

		[SerializeField]
		private Text _landmarkNameLabel;

        [SerializeField]
        private Text _landmarkTriggerText;

        [SerializeField]
		private Text _landmarkEffectText;

        [SerializeField]
        private Text _landmarkTileText;

        [SerializeField]
		private GameObject _selectionBorder;

		[SerializeField]
		private GameObject _singleTileIndicator;

		[SerializeField]
		private GameObject _doubleTileIndicator;

		[SerializeField]
		private LandmarkItemButtonDriver _buttonsDriver;

		[SerializeField]
		private GameObject _normalPriceRoot;

		[SerializeField]
		private GameObject _salePriceRoot;

		[SerializeField]
		private Text _saleOriginalPrice;

		[SerializeField]
		private Text _saleDiscountPrice;

		[SerializeField]
		private Text _buyButtonPrice;

		[SerializeField]
		private Text _revertButtonPrice;

		[SerializeField]
		private SaleBadgeController _badgeController;

		/// <summary>
		/// Bound from Initialize until Reset sets it back to null; OnEnable and the sprite callback
		/// check it for that reason.
		/// </summary>
		private LandmarkListItemModel _itemModel;
        private Action<LandmarkListItemModel> _onLandmarkItemButtonClicked;
        private Action<LandmarkListItemModel> _onLandmarkItemCardClicked;
        /// <summary>
        /// Previous button state, kept so SwitchButtonState can compare the old state with the new
        /// one when the model reports a change.
        /// </summary>
        private LandmarkCardButtonType _lastButtonState;
        /// <summary>
        /// Set by OnDisable and cleared by InitAnimations.
        /// </summary>
        private bool _shouldReinitializeAnimations;

		private const string TILE_2 = "2 TILES";
		private const string TILE_1 = "1 TILE";

		public RectTransform RectTransform
        {
            get
            {
                return this.transform as RectTransform;
            }
        }
        /// <summary>
        /// Subscribes to the model's PropertyChanged. Only Reset unsubscribes, so binding a new
        /// model without Reset leaves the handler attached to the old one.
        /// </summary>
        public void Initialize(LandmarkListItemModel itemModel, Action<LandmarkListItemModel> onLandmarkButtonClicked, Action<LandmarkListItemModel> onLandmarkCardClicked)
        {
            _itemModel = itemModel;
            _itemModel.PropertyChanged += OnPropertyChanged;

			_onLandmarkItemButtonClicked = onLandmarkButtonClicked;
            _onLandmarkItemCardClicked = onLandmarkCardClicked;

            InternalInitialize();
        }

		private void InternalInitialize()
        {
			//Set static texts.
			_landmarkNameLabel.text = _itemModel.MetaData.Name;
            _landmarkTriggerText.text = _itemModel.MetaData.Trigger;
            _landmarkEffectText.text = _itemModel.MetaData.SpecialAbility;
            // Any tile count other than 2 shows the one-tile label; for example, 3 reads "1 TILE".
            _landmarkTileText.text = _itemModel.MetaData.NumberOfTiles == 2 ? TILE_2 : TILE_1;

			SetBuyButton();
			_revertButtonPrice.text = StringFormattingUtils.GetCommaCurrency(_itemModel.RevertPrice);
			
			InitButtonState(_itemModel.CurrentButtonState);
			_lastButtonState = _itemModel.CurrentButtonState;

			//Wait for sprite to be ready
			_landmarkImage.gameObject.SafeSetActive(false);
			_spriteLoadingIndicator.SafeSetActive(true);
            // The image stays hidden behind the loading indicator until the promise delivers a
            // sprite.
            SetupSpritePromise(_itemModel.SpritePromise, _spriteLoadingIndicator, _landmarkImage);

			//Setup if Show Info is on.
			ShowHideInfo(_itemModel.IsShowingInfo);
            ToggleSelection(_itemModel.IsSelected);
            ToggleEnableDisable(_itemModel.IsEnabled);
            // Only the Revert state makes the card shake.
            ToggleShakeOnOff(_itemModel.CurrentButtonState == LandmarkCardButtonType.Revert);


            // A tile count other than 1 or 2 shows neither indicator.
            _singleTileIndicator.SetActive(_itemModel.MetaData.NumberOfTiles == 1);
            _doubleTileIndicator.SetActive(_itemModel.MetaData.NumberOfTiles == 2);

            InitAnimations();
            InitializeSale();
        }

        private void OnEnable()
		{
            // Skips when no disable has happened since the last InitAnimations, when a serialized
            // reference is missing or destroyed, or when no model is bound (before Initialize or
            // after Reset).
            if(!_shouldReinitializeAnimations || !_landmarkCard || !_buttonsDriver || _itemModel == null)
			{
                return;
			}

            InitAnimations();
		}

        private void OnDisable()
		{
            //This forces to re-initialize animations when OnEnable is called.
            _shouldReinitializeAnimations = true;
		}

        private void InitAnimations()
		{
            _landmarkCard.Initialize();
            // Uses the last stored state rather than the model's current state, so the buttons
            // match what the row last displayed.
            _buttonsDriver.InitializeState(_lastButtonState, _itemModel.IsEnabled);

            _shouldReinitializeAnimations = false;
        }

		private void InitializeSale()
		{
			// The badge is shown only while the item is on sale and not owned. Because
			// SwitchButtonState calls this again after a purchase, the badge hides once IsOwned is
			// true.
			var hasValidBadge = _itemModel.MetaData.IsOnSale && !_itemModel.Data.IsOwned;
			_badgeController.gameObject.SafeSetActive(hasValidBadge);

			if (!hasValidBadge)
			{
				return;
			}

			_badgeController.Initialize(_itemModel.MetaData.ItemBundleBadge, _itemModel.MetaData.IsOnSale, _itemModel.MetaData.DisplayDiscountPercent);
		}

		private void SetBuyButton()
		{
			// Exactly one of the two price roots is active. The sale root shows the original price
			// next to the sale price.
			_salePriceRoot.SafeSetActive(_itemModel.MetaData.IsOnSale);
			_normalPriceRoot.SafeSetActive(!_itemModel.MetaData.IsOnSale);

			if (_itemModel.MetaData.IsOnSale)
			{
				_saleOriginalPrice.text = StringFormattingUtils.GetCommaCurrency(_itemModel.MetaData.Price.PremiumCurrency);
				_saleDiscountPrice.text = StringFormattingUtils.GetCommaCurrency(_itemModel.MetaData.SalePrice.PremiumCurrency);
			}
			else
			{
				_buyButtonPrice.text = StringFormattingUtils.GetCommaCurrency(_itemModel.MetaData.Price.PremiumCurrency);
			}
		}

        private void SetupSpritePromise(IPromise<Sprite> spritePromise, GameObject loader, Image image)
        {
            // Captures the model bound now. If the row is reset or rebound before the promise
            // resolves, _itemModel differs (for example, null after Reset) and the late sprite is
            // dropped. A null sprite also leaves the loader showing.
            var model = _itemModel;
            spritePromise.Then((sprite) =>
            {
                if (sprite == null || _itemModel != model)
				{
                    return;
				}

                loader.SetActive(false);
                image.sprite = sprite;
                _landmarkCard.SetupLandmarkActiveColors(_itemModel.Data.IsOwned);
                image.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// Matches property names with nameof. The Info notification refreshes from IsShowingInfo,
        /// and any other property name is ignored.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
			if (e.PropertyName == nameof(LandmarkListItemModel.IsSelected))
			{
                ToggleSelection(_itemModel.IsSelected);
			}
            else if (e.PropertyName == nameof(LandmarkListItemModel.CurrentButtonState))
            {
                // Compares against the old state first and only then stores the new one; swapping
                // these lines would make the comparison always see equal states.
                SwitchButtonState(_lastButtonState, _itemModel.CurrentButtonState);
                _lastButtonState = _itemModel.CurrentButtonState;
            }
            else if (e.PropertyName == nameof(LandmarkListItemModel.IsEnabled))
            {
                ToggleEnableDisable(_itemModel.IsEnabled);
            }
            else if (e.PropertyName == nameof(LandmarkListItemModel.Info))
            {
                ShowHideInfo(_itemModel.IsShowingInfo);
            }
        }

        private void InitButtonState(LandmarkCardButtonType currentButtonState)
        {
            _lastButtonState = currentButtonState;

            _buttonsDriver.InitializeState(currentButtonState, _itemModel.IsEnabled);
        }

        /// <summary>
        /// Example: Buy to Revert plays the purchase animation, refreshes the sale badge, starts
        /// the shake and turns info off. Revert to Buy stops the shake without a purchase
        /// animation. In every case the driver ends on the new state.
        /// </summary>
        private void SwitchButtonState(LandmarkCardButtonType lastButtonState, LandmarkCardButtonType currentButtonState)
        {
            //Bought animation
            if (lastButtonState == LandmarkCardButtonType.Buy)
			{
                PlayPurchaseAnimation();
                InitializeSale();
            }

            //Shake logic.
            if (currentButtonState == LandmarkCardButtonType.Revert || lastButtonState == LandmarkCardButtonType.Revert)
			{
                bool shouldShake = currentButtonState == LandmarkCardButtonType.Revert;
                ToggleShakeOnOff(shouldShake);

                if(shouldShake)
				{
                    // Turns info off through the model rather than on the card directly.
                    _itemModel.IsShowingInfo = false;
                }
            }

            _buttonsDriver.SetButtonState(currentButtonState, _itemModel.IsEnabled);
        }

        private void ToggleSelection(bool isSelected)
		{
            _selectionBorder.SafeSetActive(isSelected);
        }

        private void ToggleEnableDisable(bool enable)
		{
            _buttonsDriver.SetButtonEnableState(enable);
            _landmarkCard.SetupLandmarkActiveColors(enable);
        }

		#region UI Methods

		/// <summary>
		/// Passes the bound model to the card-click callback given at Initialize.
		/// </summary>
		public void OnListItemClick()
		{
            ActionExtentions.SafeInvoke(_onLandmarkItemCardClicked, _itemModel);
        }

        private void ShowHideInfo(bool show)
		{
            _landmarkCard.ShowHideInfo(show);
		}

		private void PlayPurchaseAnimation()
		{
            _landmarkCard.PlayPurchaseAnimation();
        }

        private void ToggleShakeOnOff(bool shouldShake)
        {
            _landmarkCard.ToggleShakeOnOff(shouldShake);
		}

        /// <summary>
        /// Passes the bound model to the button-click callback given at Initialize.
        /// </summary>
        public void OnButtonClicked()
        {
            ActionExtentions.SafeInvoke(_onLandmarkItemButtonClicked, _itemModel);
        }

		#endregion

        /// <summary>
        /// Requires a bound model, because the first step dereferences _itemModel. Unsubscribing
        /// first stops any model change from reaching the half-cleared view.
        /// </summary>
        public void Reset()
        {
            _itemModel.PropertyChanged -= OnPropertyChanged;

            ToggleSelection(false);
            ToggleEnableDisable(true);
            ToggleShakeOnOff(false);

            _spriteLoadingIndicator.SafeSetActive(true);
            _landmarkImage.gameObject.SafeSetActive(false);

            _landmarkTriggerText.text = string.Empty;
            _landmarkEffectText.text = string.Empty;

			_buyButtonPrice.text = string.Empty;

			_revertButtonPrice.text = string.Empty;

            _normalPriceRoot.SafeSetActive(true);
            _saleOriginalPrice.text = string.Empty;
            _saleDiscountPrice.text = string.Empty;
            _normalPriceRoot.SafeSetActive(false);

			_badgeController.Reset();
			_badgeController.gameObject.SafeSetActive(false);

            _landmarkCard.Reset();

            // Clearing the model makes OnEnable skip and makes a pending sprite callback return
            // early.
            _itemModel = null;
        }
	}
}

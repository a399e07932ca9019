/*
 * Unity view for the one-click purchase popup. It picks the serialized visual setting that matches
 * the offered resources' bundle type, shows either the single-resource or the two-resource layout,
 * and sets the price, art, party badge, hyper-power perks and sticker badge. Buy and close clicks
 * are forwarded as signals. The mediator calls SetUpPopup and SetUpStickerSprite; when no setting
 * matches, the view raises its own close signal so the mediator's close path runs.
 */
using System;
using BoardKings.Economy;
using BoardKings.GUI.Shop;
using BoardKings.Shop;
using BoardKings.Types;
using BoardKings.Utils;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.Popup.OneClickBuy
{
	public class PopupOneClickBuyView : PopupView, IScreenUIAdjustable
	{
		/// <summary>
		/// The {0} slot receives the hyper-power duration, converted from minutes to an hours
		/// display.
		/// </summary>
		private const string HYPER_POWER_TEXT_FORMAT = "ENJOY <size=48>{0}</size> OF EXTRA ROLLS & REWARDS WITH PURCHASE!";
		
		[SerializeField]
		private Text _rollsBundleAmountLabel;

		[SerializeField]
		private Text _gemsBundleAmountLabel;
		
		[SerializeField]
		private Text _singleResourceAmountLabel;
		
		[SerializeField]
		private GameObject _rollsOnlyLabel;
		[SerializeField]
		private GameObject _gemsOnlyLabel;

		[SerializeField]
		private Text _priceLabel;

		[SerializeField]
		private GameObject _singleResourceContainer;

		[SerializeField]
		private GameObject _bundleContainer;
		
		/// <summary>
		/// Inspector list of visuals per bundle type; the first entry whose type matches is used.
		/// </summary>
		[SerializeField]
		private BundleVisualSettings[] _bundleTypesToSettings;
		
		[SerializeField]
		private Image _itemImage;
		
		[SerializeField]
		private Image _titleImage;

		[SerializeField]
		private RectTransform _popupRectTransform;
		
		[Header("Badges")]
		[SerializeField]
		private GameObject _partyBadge;

		[SerializeField]
		private ShopStickerPackBadge _stickerPackBadge;
		
		[SerializeField]
		private ShopPerksBadge _perksBadge;
		
		[Header("Foot Notes")]
		[SerializeField]
		private GameObject _hyperPowerFootNote;

		[SerializeField]
		private Text _hyperPowerText;
		
		/// <summary>
		/// Found on the first SetCanvasSortOrder call.
		/// </summary>
		private Canvas _canvas;

		public readonly Signal CloseClickedSignal = new Signal();

		public readonly Signal BuyClickedSignal = new Signal();
		
		/// <summary>
		/// World position the mediator uses as the start point of bought-resource signals.
		/// </summary>
		public Vector3 PriceLabelPosition 
		{
			get { return _priceLabel.transform.position; }
		}

		public void SetUpPopup(BKResource resourceAmount, string price, bool hasAfterParty, int playerMaxEnergy, int? hyperPowerMinutes = null, LoginSettings.HyperPowerBanner hyperPower = null )
		{
			BundleVisualSettings bundleSettings = GetBundleSettings(resourceAmount);
			// A missing match or a None type dispatches the close signal instead of showing an
			// empty popup.
			if (bundleSettings == null || bundleSettings.BundleType == BundleType.None)
			{
				OnCloseClicked();
				return;
			}

			// Only GemsAndRolls uses the two-label bundle layout; every other type uses the
			// single-resource layout.
			bool isBundle = bundleSettings.BundleType == BundleType.GemsAndRolls;
			GameObjectUtils.SafeSetActive(_singleResourceContainer, !isBundle);
			GameObjectUtils.SafeSetActive(_bundleContainer, isBundle);
			if (isBundle)
			{
				SetBundleAmounts(resourceAmount);
			}
			else
			{
				SetSingleResourceAmounts(resourceAmount, bundleSettings);
			}

			_itemImage.sprite = bundleSettings.ItemSprite;
			_titleImage.sprite = bundleSettings.TitleSprite;
			_priceLabel.text = price;

			GameObjectUtils.SafeSetActive(_partyBadge, hasAfterParty);

			SetUpHyperPower(playerMaxEnergy, hyperPowerMinutes, hyperPower);
		}

		public void SetUpStickerSprite(StickerPackBadgeVisualData visualData)
		{
			// The badge may be set from an asynchronous asset load, so Unity's overloaded null
			// check skips a destroyed view, and an inactive view is skipped too.
			if (this == null || !gameObject.activeInHierarchy)
			{
				return;
			}

			_stickerPackBadge.Initialize(visualData);
		}

		public void TurnOffStickerBadge()
		{
			GameObjectUtils.SafeSetActive(_stickerPackBadge.gameObject, false);
		}

		private void SetUpHyperPower(int playerMaxEnergy, int? minutes, LoginSettings.HyperPowerBanner hyperPower = null)
		{
			// Perks appear only when both a duration and banner data are given.
			if (minutes.HasValue && hyperPower != null)
			{				
				ShowHideHyperPower(true);
				_perksBadge.Initialize(hyperPower.ShowHyper, hyperPower.ShowTurbo, hyperPower.ShowRockAndRoll, hyperPower.UseMultiplier);
				_perksBadge.SetTurboValue(hyperPower.TurboFactor);
				// Capacity ratio rounded to the nearest half, with ties away from zero: max energy
				// 50 with increase 25 gives 75/50 = 1.5; max energy 100 with increase 30 gives
				// 1.3, doubled to 2.6, rounded to 3, so 1.5.
				double rnrValue = (double) (playerMaxEnergy + hyperPower.CapacityIncrease) / playerMaxEnergy;
				rnrValue = Math.Round(rnrValue * 2, MidpointRounding.AwayFromZero) / 2;
				_perksBadge.SetRnRValue(rnrValue.ToString());
				_hyperPowerText.text = hyperPower.ShowHyper ? string.Format(HYPER_POWER_TEXT_FORMAT, StringFormattingUtils.HoursFromMinutesToDisplayFormat(minutes.Value)) : string.Empty;
				// ShowHideHyperPower turned the footnote on above; it goes back off here when
				// ShowHyper is false, leaving only the perks badge.
				GameObjectUtils.SafeSetActive(_hyperPowerFootNote, hyperPower.ShowHyper);
			}
			else
			{
				ShowHideHyperPower(false);
			}
		}

		private void ShowHideHyperPower(bool show)
		{
			GameObjectUtils.SafeSetActive(_hyperPowerFootNote, show);
			GameObjectUtils.SafeSetActive(_perksBadge.gameObject, show);
		}

		private void SetBundleAmounts(BKResource amount)
		{
			_gemsBundleAmountLabel.text = StringFormattingUtils.GetCommaShortFormatCash(amount.PremiumCurrency, 9999, 3);
			_rollsBundleAmountLabel.text = StringFormattingUtils.GetCommaShortFormatCash(amount.Energy, 9999, 3);
		}
		
		private void SetSingleResourceAmounts(BKResource amount, BundleVisualSettings bundleSettings)
		{
			int resourceAmount = 0;
			// Types other than RollsOnly and GemsOnly leave the amount at 0 and the label toggles
			// unchanged.
			switch (bundleSettings.BundleType)
			{
				case BundleType.RollsOnly:
					resourceAmount = amount.Energy;
					GameObjectUtils.SafeSetActive(_rollsOnlyLabel, true);
					GameObjectUtils.SafeSetActive(_gemsOnlyLabel, false);
					break;
				case BundleType.GemsOnly:
					resourceAmount = amount.PremiumCurrency;
					GameObjectUtils.SafeSetActive(_gemsOnlyLabel, true);
					GameObjectUtils.SafeSetActive(_rollsOnlyLabel, false);
					break;
			}

			_singleResourceAmountLabel.color = bundleSettings.LabelColor;
			_singleResourceAmountLabel.text = StringFormattingUtils.GetCommaShortFormatCash(resourceAmount, 9999, 3);
		}
		
		private BundleVisualSettings GetBundleSettings(BKResource offeredAmount)
		{
			if (_bundleTypesToSettings == null || _bundleTypesToSettings.Length == 0)
			{
				return null;
			}

			BundleType type = offeredAmount.GetBundleType();
			for(int i = 0; i < _bundleTypesToSettings.Length; i++)
			{
				BundleVisualSettings settings = _bundleTypesToSettings[i];
				if (settings.BundleType == type)
				{
					return settings;
				}
			}

			return null;
		}
		
		public void OnCloseClicked()
		{
			CloseClickedSignal.Dispatch();
		}
		
		public void OnBuyClicked()
		{
			BuyClickedSignal.Dispatch();
		}

		public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
		{
			// Scales by the inverse of the golden aspect ratio; a ratio of 1.25 gives a scale of
			// 0.8 on x and y.
			float factor = 1f / canvasScreenManager.GoldenAspectRatio;
			_popupRectTransform.localScale = new Vector3(factor, factor, 1);
		}

		public void SetCanvasSortOrder(int order)
		{
			if (_canvas == null)
			{
				_canvas = GetComponent<Canvas>();
			}
			
			// Order 0 turns override sorting off; any other order makes this canvas sort on its
			// own at that order.
			_canvas.overrideSorting =  order != 0;
			_canvas.sortingOrder = order;
		}

		/// <summary>
		/// One inspector entry per bundle type, holding item and title art plus the colour of the
		/// single-amount label.
		/// </summary>
		[Serializable]
		private class BundleVisualSettings
		{
			public Sprite ItemSprite;
			public Sprite TitleSprite;
			public Color LabelColor;
			public BundleType BundleType;
		}
	}
}

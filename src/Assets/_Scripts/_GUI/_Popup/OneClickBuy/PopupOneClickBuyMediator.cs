/*
 * Drives the one-click purchase popup. When the view is shown, it reads a OneClickBuyPopupContext,
 * sums the offered bundle into a resource total and fills the view, or closes the view if the
 * context, resources or price are missing. A buy click shows a loading overlay, sets the
 * in-purchase flag and dispatches a purchase request; the success and failure signals then clear
 * the overlay and the flag. On success it dispatches resource-bought effects and closes the popup
 * after a short delay through CloseAndReport, which sends analytics and resolves the context's
 * ClosedPromise. While the flag is set, the close, back and buy handlers all return early, and a
 * cancelled popup can hand over to the shop.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Billing.Analytics;
using BoardKings.Economy;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Data;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.StickerBook;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Types;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using MideRel.ServerComms.GameServerComms;
using RSG;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI.Popup.OneClickBuy
{
	public class PopupOneClickBuyMediator : BasePopupMediator
	{
		/// <summary>
		/// Upper bound on the amount passed to the bought-resource signal; for example, an item of
		/// 500 gems is sent as 20, while an item of 5 stays 5.
		/// </summary>
		private const int MAX_A_TO_B_ITEMS = 20;
		/// <summary>
		/// Seconds between a successful purchase that returned items and the popup closing; zero is
		/// used when no items came back.
		/// </summary>
		private const float DELAY_BEFORE_POPUP_CLOSE = 0.5f;
		/// <summary>
		/// Set by StartPurchaseFlow and cleared on failure or inside the delayed close; while it is
		/// true, every close path and the buy button return early.
		/// </summary>
		private bool _inPurchaseFlow;
		private ItemsBundle _offeredItemsBundle;
		/// <summary>
		/// Token from the overlay manager, kept so RemoveLoading hides exactly that overlay; null
		/// means no overlay is showing.
		/// </summary>
		private string _loadingOverlayToken;
		/// <summary>
		/// Sum of the resources of every item in the offered bundle, built in SetUpPopup and read
		/// for the view and for analytics.
		/// </summary>
		private BKResource _offeredResources;
		private OneClickBuyPopupContext _context;
		/// <summary>
		/// Subscription token for the sticker-pack exit event, kept so the handler can remove
		/// itself once it has fired.
		/// </summary>
		private int _finishedStickerPackSequenceToken;

		[Inject]
		public PopupOneClickBuyView MediatedPopupView { get; private set; }

		[Inject]
		public IOverlayManager LoadingOverlayManager { get; private set; }

		[Inject]
		public IShopModel ShopModel { get; private set; }

		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public IBillingAnalyticsReporter BillingAnalyticsReporter { get; private set; }

		[Inject]
		public ICanvasScreenManager CanvasScreenManager { get; private set; }

		[Inject]
		public IHyperPowerService HyperPowerService { get; private set; }

		[Inject]
		public IBKEventService BKEventService { get; private set; }

		[Inject]
		public ShopResourceBoughtSignal ShopResourceBoughtSignal { get; private set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
		
		[Inject]
		public RequestItemPurchaseSignal RequestItemPurchaseSignal { get; private set; }

		[Inject]
		public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; private set; }

		[Inject]
		public PostFailedItemPurchaseSignal PostFailedItemPurchaseSignal { get; private set; }
		
		[Inject]
		public OpenShopSignal OpenShopSignal { get; private set; }
		
		[Inject]
		public IStickerBookService StickerBookService { get; private set; }

		[Inject]
		public IStickerBookAssetProvider StickerAssetProvider { get; private set; }
		
		[Inject]
		public IPlayerEngagementService PlayerEngagementService { get; private set; }
		
		[Inject]
		public IPlayerModel PlayerModel { get; private set; }
		
		protected override PopupView MediatedBasePopupView { get { return MediatedPopupView; } }

		protected override PopupType PopupType { get { return PopupType.OneClickBuy; } }

		protected override void OnPopupShown(PopupView source)
		{
			base.OnPopupShown(source);
			// Opening is reported as a transaction-popup analytics event after the base handling.
			var eventArgs = new BKAnalyticsEventTransactionPopupOpened(PopupType);
			BKAnalyticsManager.SendSessionEvent(eventArgs, false);
		}

		public override void OnEnabled()
		{
			base.OnEnabled();
			// Purchase result listeners are attached only while the mediator is enabled, so
			// results that arrive while it is disabled are not handled here.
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
			// View listeners live from registration to removal.
			MediatedPopupView.BuyClickedSignal.AddListener(OnBuyButtonClicked);
			MediatedPopupView.CloseClickedSignal.AddListener(OnCloseButtonClicked);
			MediatedPopupView.OnShow.AddListener(OnShowPopup);
			MediatedPopupView.AdjustUIToScreenSize(CanvasScreenManager);
			// Sort order 3 turns on canvas override sorting for this popup.
			MediatedPopupView.SetCanvasSortOrder(3);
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
			// Back is ignored mid-purchase so the pending result still finds the popup open.
			if (_inPurchaseFlow)
			{
				return;
			}

			ReportClosed(false, false);
			base.OnBackClicked();
			if (_context != null && _context.OpenShopOnCancel)
			{
				OpenShop();
			}
		}

		//----------------------------------------------------------------------------------------------------------
		// Reports
		//----------------------------------------------------------------------------------------------------------
		private void ReportClosed(bool didPurchase, bool showStickers)
		{
			// The event records the price and, depending on the buy type, the offered energy or
			// premium currency; for example, an energy popup offering 50 rolls reports 50.
			PopupActionType actionType = didPurchase ? GetPopupActionType() : PopupActionType.Closed;

			var eventArgs = new BKAnalyticsEventTransactionPopupClosed(PopupType,
				actionType,
				_offeredItemsBundle.Price,
				_context.OneClickBuyType == OneClickBuyType.Energy ? _offeredResources.Energy : _offeredResources.PremiumCurrency,
				_offeredItemsBundle.JellyPackageID);
			BKAnalyticsManager.SendSessionEvent(eventArgs, false);
			
			if (_context != null && _context.ClosedPromise != null)
			{
				// The promise resolves at once with didPurchase, except after a purchase that
				// includes stickers the player can open: then it waits for the sticker-pack reward
				// exit event and resolves true, so callers continue only after the reward
				// sequence.
				if (didPurchase && IsStickersPurchased(showStickers) && PlayerEngagementService.CanOpenStickerPacks)
				{
					_finishedStickerPackSequenceToken = BKEventService.SubscribeHandler(
						BKEventType.StickerPackRewardExit, 
						() => OnFinishedStickerPackRewardSequence(_context.ClosedPromise));
				}
				else
				{
					_context.ClosedPromise.Resolve(didPurchase);
				}
			}
		}

		/// <summary>
		/// True only when stickers were bought, the sticker book is initialized and not hidden, and
		/// the active album still has time left.
		/// </summary>
		private bool IsStickersPurchased(bool purchased)
		{
			return purchased && StickerBookService.IsStickerBookInitialized && !StickerBookService.IsStickerBookHidden &&
			       StickerBookService.TimeToEndActiveAlbum.Seconds > 0;
		}

		private void OnFinishedStickerPackRewardSequence(Promise<bool> closedPromise)
		{
			// Unsubscribes with the saved token before resolving, so the handler runs once per
			// subscription.
			BKEventService.RemoveHandler(BKEventType.StickerPackRewardExit, _finishedStickerPackSequenceToken);
			closedPromise.Resolve(true);
		}

		private PopupActionType GetPopupActionType()
		{
			return _context.OneClickBuyType == OneClickBuyType.Energy
				? PopupActionType.BoughtEnergy
				: PopupActionType.BoughtGems;
		}

		//----------------------------------------------------------------------------------------------------------
		// Server responses
		//----------------------------------------------------------------------------------------------------------
		private void OnSuccessfulPurchase(ItemsBundle bundle, List<PurchasedItem> purchasedItems, int newPremiumCurrencyCount)
		{
			// Wraps the signal arguments into SuccessfulPurchaseData for the overload below.
			OnSuccessfulPurchase(new SuccessfulPurchaseData { ItemBundle = bundle, PurchasedItems = purchasedItems, CurrentPremiumCurrencyAmount = newPremiumCurrencyCount });
		}

		private void OnSuccessfulPurchase(SuccessfulPurchaseData purchaseData)
		{
			float delay = 0f;
			List<PurchasedItem> purchasedItems = purchaseData.PurchasedItems;
			// Stickers are shown only when they were bought and the bundle is not in party mode.
			bool showStickers = purchaseData.IsStickersPurchased && !purchaseData.ItemBundle.PartyModeEnabled;
			if (!purchasedItems.IsNullOrEmpty())
			{
				delay = DELAY_BEFORE_POPUP_CLOSE;

				// Dispatches one bought-resource signal per item, each starting from the price
				// label position, with the resource-change type mapped from the item type.
				foreach (var item in purchasedItems)
				{
					var signalContext = new ShopResourceBoughtSignalContext()
					{
						ResourceVisualAmount = Math.Min(item.Amount, MAX_A_TO_B_ITEMS),
						WorldPosition = MediatedPopupView.PriceLabelPosition,
						Type = BKResourceUtils.GetResourceChangeTypeFromPurchaseItemType(item.ItemType)
					};
					ShopResourceBoughtSignal.Dispatch(signalContext);
				}
			}

			// Player data is refreshed and the overlay hidden right away, while the close waits
			// for the delay.
			PlayerDataChangedSignal.Dispatch();

			RemoveLoading();
			DelayedDispatcher.Dispatch(() =>
			{
				// The flag is cleared before CloseAndReport because that method returns early
				// while a purchase is in flow.
				_inPurchaseFlow = false;
				CloseAndReport(true, showStickers);
			}, delay);
		}

		private void OnFailedPurchase(Response<ServerResponsePurchaseItem> response)
		{
			// On failure the overlay goes and the flag clears, but the popup stays open so the
			// player can buy again or close it.
			RemoveLoading();
			_inPurchaseFlow = false;
		}

		//----------------------------------------------------------------------------------------------------------
		// Handle view events
		//----------------------------------------------------------------------------------------------------------
		private void OnCloseButtonClicked()
		{
			CloseAndReport(false, false);
		}
		/// <summary>
		/// Shared close path for the close button and for successful purchases. It reports, closes
		/// the view and publishes ClosedOneClickBuy, and it opens the shop only when nothing was
		/// bought and the context asks for it.
		/// </summary>
		private void CloseAndReport(bool didPurchase, bool showStickers)
		{
			if (_inPurchaseFlow)
			{
				return;
			}

			ReportClosed(didPurchase, showStickers);
			MediatedPopupView.Close();
			BKEventService.PublishEvent(BKEventType.ClosedOneClickBuy);
			if (!didPurchase && _context != null && _context.OpenShopOnCancel)
			{
				OpenShop();
			}
		}

		private void OpenShop()
		{
			PurchaseTriggerType purchaseTriggerType = _context.OneClickBuyType == OneClickBuyType.Energy
				? PurchaseTriggerType.EnergyPurchase
				: PurchaseTriggerType.GemsPurchase;
			OpenShopSourceType openType;
			// The trigger type's name is parsed into OpenShopSourceType, so the two enums are
			// matched by member name.
			Enum.TryParse(purchaseTriggerType.ToString(), out openType);
			OpenShopSignal.Dispatch(openType, _context.OneClickBuyType == OneClickBuyType.Energy ? PurchaseItemType.Energy : PurchaseItemType.Premium);
		}

		private void SetUpPopup()
		{
			// Runs on every view show.
			if (MediatedPopupView == null)
			{
				return;
			}

			// A context of any other type closes the view.
			_context = MediatedPopupView.Context as OneClickBuyPopupContext;
			if (_context == null)
			{
				MediatedPopupView.Close();
				return;
			}

			_offeredItemsBundle = _context.Bundle;
			_offeredResources = new BKResource();
			// The resources of each item in the bundle are added into one total.
			foreach(PurchasedItem item in _offeredItemsBundle.Items)
			{
				_offeredResources += BKResourceUtils.GetPurchasedItemResources(item.ItemType, item.Amount);
			}

			string formattedPrice = _offeredItemsBundle.FormattedPrice;
			// A bundle that grants nothing or has no formatted price is not shown.
			if (_offeredResources.IsZero || formattedPrice.IsNullOrEmpty())
			{
				MediatedPopupView.Close();
				return;
			}

			int? stealProtectionTime = null;
			if (ShopModel.ShouldShowStealProtection && _offeredItemsBundle.HasProtection)
			{
				int defaultStealProtectionTimeInMinutes = _offeredItemsBundle.ProtectionInMinutes <= 0
					? ShopModel.DefaultStealProtectionTime
					: _offeredItemsBundle.ProtectionInMinutes;
				stealProtectionTime = defaultStealProtectionTimeInMinutes;
			}

			int? hyperPowerDurationMinutes = null;
			LoginSettings.HyperPowerBanner hyperPower = null;
			// Hyper-power data is passed only when the bundle allows it and settings exist;
			// otherwise both values stay null and the view hides the perks.
			if (!_offeredItemsBundle.HyperPowerDisabled && HyperPowerService.HyperPowerSettings != null)
			{
				hyperPowerDurationMinutes = HyperPowerService.HyperPowerSettings.DurationInMinutes;
				hyperPower = HyperPowerService.HyperPowerSettings.BannerData;
			}
			
			SetStickerState();

			MediatedPopupView.SetUpPopup(_offeredResources, formattedPrice, _offeredItemsBundle.PartyModeEnabled, PlayerModel.MaxEnergy, hyperPowerDurationMinutes, hyperPower);
		}

		/// <summary>
		/// Shows a fallback badge at once. If an album is active, its pack assets load
		/// asynchronously, and the skin whose id matches the bundle's RewardPackStyleId replaces
		/// the image and colour; a missing skin or sprite keeps the fallback.
		/// </summary>
		private void SetStickerState()
		{
			bool showStickers = _offeredItemsBundle.HasStickerReward();
			if (IsStickersPurchased(showStickers))
			{
				string stickerPackIconName = _offeredItemsBundle.RewardPackStyleId;
				string albumId = StickerBookService.ActiveAlbumId;
				Sprite fallbackSprite = StickerExtensions.GetFallbackPackIndicator();
				StickerPackBadgeVisualData visualData = new StickerPackBadgeVisualData
				{
					StyleImage = fallbackSprite,
					StickersOfRarityText = _offeredItemsBundle.StickersOfRarityText ?? string.Empty,
					NumberOfStars = _offeredItemsBundle.StickerRarity.HasValue ? _offeredItemsBundle.StickerRarity.Value.ToLevel() : 0,
					StickersCount = _offeredItemsBundle.StickerCount ?? 0,
					StyleColor = StickerExtensions.GetFallbackPackTextColor(),
				};

				MediatedPopupView.SetUpStickerSprite(visualData);

				if (!string.IsNullOrEmpty(albumId))
				{
					StickerAssetProvider.GetAlbumPackAssets(albumId)
						.Then((packAssets) =>
						{
							StickerPackSkin skin = packAssets.PackSkins.GetSkinById(stickerPackIconName);
							if (skin == null || skin.IndicationSprite.IsNull())
							{
								return;
							}

							visualData.StyleImage = skin.IndicationSprite;
							visualData.StyleColor = skin.PackColor;
							MediatedPopupView.SetUpStickerSprite(visualData);

						});
				}
			}
			else
			{
				MediatedPopupView.TurnOffStickerBadge();
			}
		}

		private void OnShowPopup(PopupView popupView)
		{
			SetUpPopup();
		}

		private void OnBuyButtonClicked()
		{
			if (_inPurchaseFlow)
			{
				return;
			}

			// The billing trigger is recorded before the request so the purchase is attributed to
			// the one-click popup of the matching type.
			BillingAnalyticsReporter.SetPurchaseEventTrigger(
				_context.OneClickBuyType == OneClickBuyType.Energy 
					? PurchaseTriggerType.EnergyOneClickBuy 
					: PurchaseTriggerType.GemsOneClickBuy);
			// Runs before the request dispatch so the overlay token and the flag already exist if
			// a result listener fires during the dispatch.
			StartPurchaseFlow();
			
			RequestItemPurchaseSignal.Dispatch(_offeredItemsBundle, PurchaseItemSourceType.Popup);
		}

		private void RemoveLoading()
		{
			// Does nothing when no overlay is showing; the token is cleared below so a second call
			// also does nothing.
			if (_loadingOverlayToken == null)
			{
				return;
			}

			LoadingOverlayManager.Hide(_loadingOverlayToken);
			_loadingOverlayToken = null;
		}

		private void StartPurchaseFlow()
		{
			//show loading spinner while purchase is in progress
			LoadingOverlayManager.Show(OverlayType.Transparent, out _loadingOverlayToken);
			_inPurchaseFlow = true;
		}
	}
}

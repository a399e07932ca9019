/*
 * Turns navigation requests, mostly from promotion popups and the navigation button, into UI
 * signals, store and server purchase calls, URL opens or promotion chaining. One Navigate overload
 * handles bundle purchases and the other handles everything else, each by switching on the action
 * type. Many actions only run when the player is on their own board. The service also holds the
 * current navigation offer. SetUpNavigationOffer builds that offer, with an optional sale timer,
 * and stores and announces it only after its image has loaded. It acts as a display borrower so it
 * can take the quest bunnies displayer while opening the sticker book.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Board;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.InventoryPanel.Data;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.GUI.News.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Settings.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.StickerBook;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.Logs;
using BoardKings.MissionPanel.Signals;
using BoardKings.MissonQuest.Signals;
using BoardKings.Music;
using BoardKings.Multipliers.Signals;
using BoardKings.PlayerTrial.Data;
using BoardKings.QuestBunnies;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.StickerSystem.Services;
using BoardKings.Stickerbook.Signals;
using BoardKings.Timing;
using BoardKings.Types;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using System;
using System.Linq;
using UnityEngine;
namespace BoardKings.Navigation
{
	public class NavigationService : INavigationService, IDisplayBorrower
	{
		private const string NAVIGATION_ERROR_FORMAT = "There was an error navigating to {0}";

		/// <summary>
		/// Pairs the current offer with its optional sale timer and downloaded sprite. It is null
		/// when there is no offer and is replaced only through SetupNavigationOfferInternal.
		/// </summary>
		private NavigationOfferWrapper _navigationOffer;

		[Inject]
		public ShowNewsPanelSignal ShowNewsPanelSignal
		{
			get;
			set;
		}

		[Inject]
		public OpenShopSignal OpenShopSignal
		{
			get;
			set;
		}

		[Inject]
		public OpenUIPanelSignal OpenUIPanelSignal
		{
			get;
			private set;
		}

		[Inject]
		public OpenMissionPanelSignal OpenMissionPanelSignal
		{
			get;
			private set;
		}

		[Inject]
		public ShowPopupSignal ShowPopupSignal
		{
			get;
			private set;
		}

		[Inject]
		public ShowLeaderboardPanelSignal ShowLeaderboardPanelSignal
		{
			get;
			set;
		}

		[Inject]
		public RequestItemPurchaseSignal RequestItemPurchaseSignal
		{
			get;
			set;
		}

		[Inject]
		public BoardKings.GUI.Invite.Signals.ShowInvitePanelSignal ShowInvitePanelSignal
		{
			get;
			set;
		}

		[Inject]
		public OpenInventoryPanelSignal OpenInventoryPanelSignal
		{
			get;
			set;
		}

		[Inject]
		public ShowSettingsSignal ShowSettingsSignal
		{
			get;
			set;
		}

		[Inject]
		public OpenLandmarkBarSignal OpenLandmarkBarSignal
		{
			get;
			private set;
		}

		[Inject]
		public NavigationOfferSetupSignal NavigationOfferSetupSignal
		{
			get;
			private set;
		}

		[Inject]
		public ChangeMultiplierPanelVisibilitySignal ChangeMultiplierPanelVisibilitySignal
		{
			get;
			private set;
		}

		[Inject]
		public NavigationShowRelevantChallengeSignal NavigationShowRelevantChallengeSignal
		{
			get;
			private set;
		}

		[Inject]
		public MissionQuestOpenPanelSignal MissionQuestOpenPanelSignal
		{
			get;
			private set;
		}

		[Inject]
		public StickerAlbumsViewRequestSignal StickerAlbumsViewRequestSignal
		{
			get;
			private set;
		}

		[Inject]
		public Tournament.ITournamentCampaignService TournamentCampaignService
		{
			get;
			set;
		}

		[Inject]
		public Challenge.IChallengeService IChallengeService
		{
			get;
			set;
		}

		[Inject]
		public Promotion.IPromotionManager PromotionManager
		{
			get;
			private set;
		}

		[Inject]
		public Game.Communication.IGameServerMediatorService GameServerMediatorService
		{
			get;
			set;
		}

		[Inject]
		public IStoreUrlUtility StoreUrlUtil
		{
			get;
			set;
		}

		[Inject]
		public IMultiplierService MultiplierService
		{
			get;
			private set;
		}

		[Inject]
		public IBKLoggingService BKLoggingService
		{
			get;
			private set;
		}

		[Inject]
		public IBoardModel BoardModel
		{
			get;
			private set;
		}

		[Inject]
		public IImageProvider ImageProvider
		{
			get;
			private set;
		}

		[Inject]
		public Timing.Timer.ITimerRunner TimerRunner
		{
			get;
			private set;
		}

		[Inject]
		public IServerTimeTranslator ServerTimeTranslator
		{
			get;
			private set;
		}

		[Inject]
		public IStickerBookService StickerBookService
		{
			get;
			private set;
		}

		[Inject]
		public StickerSystem.IStickerBookModel StickerBookModel
		{
			get;
			private set;
		}

		[Inject]
		public Game.DisplayManager.IDisplayManager DisplayManager
		{
			get;
			private set;
		}

		[Inject]
		public Player.IPlayerModel PlayerModel
		{
			get;
			private set;
		}

		public NavigationOffer LoginNavigationOffer
		{
			get;
			set;
		}

		/// <summary>
		/// Unwraps the stored wrapper and returns null when no offer is set. Until a new offer's
		/// image has loaded, this keeps returning the previous offer.
		/// </summary>
		public NavigationOffer ActiveNavigationOffer
		{
			get
			{
				return (_navigationOffer != null) ? _navigationOffer.NavigationOffer : null;
			}
		}

		public NavigationService()
		{
		}

		/// <summary>
		/// Bundle-based entry point. Only InAppPurchase and ItemBundlePurchase do anything here,
		/// and any other action type falls through silently.
		/// </summary>
		public void Navigate(NavigationActionType navigationType, NavigationSourceType sourceType, ItemsBundle bundle)
		{
			switch (navigationType)
			{
			case NavigationActionType.InAppPurchase:
				PreformInAppAction(bundle);
				break;
			case NavigationActionType.ItemBundlePurchase:
				PreformItemBundleAction(bundle);
				break;
			}
		}

		/// <summary>
		/// Entry point for every action that needs no bundle. navigationUrl is read only by
		/// Redirect, as the URL to open, and by Promotion, as the value handed to ShowPromotion.
		/// Action types without a case do nothing.
		/// </summary>
		public void Navigate(NavigationActionType navigationType, NavigationSourceType sourceType, string navigationUrl = null)
		{
			// The source decides how promotions are triggered. NavigationButton maps to
			// PromotionTriggerByType.NavigationButton, and every other source, including None,
			// maps to Promotion.
			PromotionTriggerByType promotionTriggerType = sourceType == NavigationSourceType.NavigationButton ? PromotionTriggerByType.NavigationButton : PromotionTriggerByType.Promotion;
			switch (navigationType)
			{
			case NavigationActionType.News:
				PreformNewsAction();
				break;
			case NavigationActionType.Invite:
				PreformInviteAction();
				break;
			case NavigationActionType.QuestPanel:
				PreformOpenQuestPanelAction();
				break;
			case NavigationActionType.FacebookConnect:
				PreformFacebookConnectAction();
				break;
			case NavigationActionType.Leaderboard:
				PreformOpenLeaderboardAction();
				break;
			case NavigationActionType.Redirect:
				PreformRedirectAction(navigationUrl);
				break;
			case NavigationActionType.Settings:
				PreformOpenSettingsAction();
				break;
			case NavigationActionType.AppStore:
				PreformAppStoreAction();
				break;
			// The five store actions differ only in the shop section they open. The source type is
			// passed on so the shop can record what opened it.
			case NavigationActionType.GemStore:
				PreformOpenStoreAction(ShopSectionType.Premium, sourceType);
				break;
			case NavigationActionType.CashStore:
				PreformOpenStoreAction(ShopSectionType.Keys, sourceType);
				break;
			case NavigationActionType.ThrowsStore:
				PreformOpenStoreAction(ShopSectionType.Energy, sourceType);
				break;
			case NavigationActionType.BundlesStore:
				PreformOpenStoreAction(ShopSectionType.Bundle, sourceType);
				break;
			case NavigationActionType.SpecialOffer:
				PreformOpenStoreAction(ShopSectionType.Beggining, sourceType);
				break;
			case NavigationActionType.LandmarkInventory:
				PreformLandmarkNavigation();
				break;
			case NavigationActionType.ThemeInventory:
				PreformThemeNavigation();
				break;
			case NavigationActionType.RedirectionToTournament:
				PreformTournamentAction();
				break;
			case NavigationActionType.Promotion:
				PromotionManager.ShowPromotion(navigationUrl, promotionTriggerType, false);
				break;
			case NavigationActionType.MultiplierUi:
				PreformMultiplierAction();
				break;
			case NavigationActionType.None:
				break;
			// Closing a popup chains to the next queued promotion only when the popup came from a
			// promotion. From the navigation button this does nothing.
			case NavigationActionType.ClosePopup:
				if (sourceType == NavigationSourceType.Promotion)
				{
					PromotionManager.ShowNextPromotion(promotionTriggerType);
				}
				break;
			case NavigationActionType.MissionMenu:
				PerformMissionQuestNavigation();
				break;
			case NavigationActionType.ProgressionMap:
				PerformProgressMapNavigation();
				break;
			case NavigationActionType.StickerBookAlbum:
				PerformStickerBookNavigation();
				break;
			}
		}

		/// <summary>
		/// An empty request clears the offer synchronously and dispatches null, so listeners hide
		/// any offer they show. A null offer or an empty image URL both count as empty. Otherwise
		/// the wrapper is stored and dispatched inside the image promise's success callback. If the
		/// image never loads, neither step happens.
		/// </summary>
		public void SetUpNavigationOffer(NavigationOffer navigationOffer)
		{
			if (navigationOffer == null || String.IsNullOrEmpty(navigationOffer.NavigationImageURL))
			{
				SetupNavigationOfferInternal(null);
				NavigationOfferSetupSignal.Dispatch(null);
				return;
			}
			// The timer is built only for offers with HasTimer and counts toward EndTime. Offers
			// without a timer carry a null timer in the wrapper.
			Timing.SaleTimer.SaleTimer timer = navigationOffer.HasTimer ? new Timing.SaleTimer.SaleTimer(TimerRunner, ServerTimeTranslator, navigationOffer.EndTime) : null;
			NavigationOfferWrapper wrapper = new NavigationOfferWrapper(navigationOffer, timer);
			IPromise<Sprite> imagePromise = ImageProvider.GetImageSprite(navigationOffer.NavigationImageURL);
			imagePromise.Then(delegate(Sprite sprite)
			{
				wrapper.NavigationSprite = sprite;
				SetupNavigationOfferInternal(wrapper);
				NavigationOfferSetupSignal.Dispatch(wrapper);
			});
		}

		private void SetupNavigationOfferInternal(NavigationOfferWrapper offer)
		{
			_navigationOffer = offer;
		}

		private void PreformNewsAction()
		{
			ShowNewsPanelSignal.Dispatch();
		}

		/// <summary>
		/// Opens the landmark bar only on the player's own board. Analytics always records
		/// PromotionPopup as the trigger, whatever the source type was.
		/// </summary>
		private void PreformLandmarkNavigation()
		{
			if (BoardModel.IsOwnBoard)
			{
				LandmarkBarTriggerData data = new LandmarkBarTriggerData
				{
					TriggerBy = BKAnalyticsLandmarkScreenOpenTriggerType.PromotionPopup
				};
				OpenLandmarkBarSignal.Dispatch(data);
			}
		}

		/// <summary>
		/// Opens the inventory with the Promotion source, and only on the player's own board.
		/// </summary>
		private void PreformThemeNavigation()
		{
			if (BoardModel.IsOwnBoard)
			{
				InventoryPanelTriggerData data = new InventoryPanelTriggerData
				{
					Trigger = OpenInventorySourceType.Promotion,
					ImmediateAnimation = true
				};
				OpenInventoryPanelSignal.Dispatch(data.Trigger);
			}
		}

		/// <summary>
		/// Prefers the tournament campaign. Any campaign trial state other than NotAvailable opens
		/// its UI on the current view. Otherwise it falls back to the challenge, which needs an
		/// available challenge trial and a running challenge type. If neither holds, nothing
		/// happens.
		/// </summary>
		private void PreformTournamentAction()
		{
			if (TournamentCampaignService.TrialState == TrialStateType.NotAvailable)
			{
				if (IChallengeService.TrialState != TrialStateType.NotAvailable && IChallengeService.RunningChallengeType.HasValue)
				{
					NavigationShowRelevantChallengeSignal.Dispatch();
				}
			}
			else
			{
				OpenUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Current);
			}
		}

		private void PerformMissionQuestNavigation()
		{
			MissionQuestOpenPanelSignal.Dispatch(MissionQuestSourceType.PromotionPopup);
		}

		private void PerformProgressMapNavigation()
		{
			OpenUIPanelSignal.Dispatch(UIPanelType.ProgressionMap, null);
		}

		/// <summary>
		/// Runs only when all five conditions hold: the book is initialized, the player is not in
		/// transition, it is their own board, the book is not hidden and it is not in FTUE. The
		/// quest bunnies displayer is borrowed, and the album request goes out only when the
		/// Storyteller bunny exists. The displayer is handed back before the request is dispatched.
		/// </summary>
		private void PerformStickerBookNavigation()
		{
			if (StickerBookService.IsStickerBookInitialized && !PlayerModel.IsInTransition && BoardModel.IsOwnBoard && !StickerBookService.IsStickerBookHidden && !StickerBookService.IsFTUE)
			{
				DisplayManager.UseDisplayer(this, delegate(IQuestBunniesDisplayer questBunnyDisplayer)
				{
					if (questBunnyDisplayer != null && questBunnyDisplayer.GetFeatureBunny(QuestBunnyType.Storyteller) != null)
					{
						string indicateAlbumId = null;
						string showAlbumId = null;
						// Exactly one album id is set. With no active album, the last visible
						// album is only indicated. With an active album, that album is shown
						// directly.
						if (StickerBookService.ActiveAlbumId.IsNullOrEmpty())
						{
							// Last() throws on an empty sequence, so this branch requires at least
							// one visible album.
							indicateAlbumId = StickerBookModel.Map.VisibleAlbums.Last().Definition.AlbumId;
						}
						else
						{
							showAlbumId = StickerBookService.ActiveAlbumId;
						}
						StickerAlbumViewRequestContext stickerAlbumViewContextToPort = new StickerAlbumViewRequestContext
						{
							ShowImmediate = true,
							IndicateAlbumId = indicateAlbumId,
							ShowAlbumId = showAlbumId,
							StickerBookOpenAlbumTriggerType = GUI.StickerBook.AnalyticsHelpers.StickerBookOpenAlbumTriggerType.PromoPopup
						};
						DisplayManager.ReturnDisplayer(questBunnyDisplayer, this);
						StickerAlbumsViewRequestSignal.Dispatch(stickerAlbumViewContextToPort);
					}
				});
			}
		}

		/// <summary>
		/// The source is first mapped to a PurchaseTriggerType: Promotion becomes PromotionPopup,
		/// NavigationButton becomes NavigationButton, and anything else stays None. Both enums are
		/// then converted by member name. For example, Promotion yields the OpenShopSourceType
		/// named "PromotionPopup", and ShopSectionType.Keys yields PurchaseItemType.Keys.
		/// </summary>
		private void PreformOpenStoreAction(ShopSectionType sectionItemType, NavigationSourceType sourceType)
		{
			PurchaseTriggerType triggerType = PurchaseTriggerType.None;
			switch (sourceType)
			{
			case NavigationSourceType.Promotion:
				triggerType = PurchaseTriggerType.PromotionPopup;
				break;
			case NavigationSourceType.NavigationButton:
				triggerType = PurchaseTriggerType.NavigationButton;
				break;
			}
			OpenShopSourceType openType;
			// TryParse's result is ignored. When the target enum has no member of the same name,
			// the out value stays at the enum's zero value and that is what gets dispatched.
			Enum.TryParse(triggerType.ToString(), out openType);
			Economy.PurchaseItemType sectionType;
			Enum.TryParse(sectionItemType.ToString(), out sectionType);
			OpenShopSignal.Dispatch(openType, sectionType);
		}

		/// <summary>
		/// Runs only on the player's own board. When multipliers are unavailable it logs an error
		/// naming the MultiplierUi action instead of showing the panel.
		/// </summary>
		private void PreformMultiplierAction()
		{
			if (BoardModel.IsOwnBoard)
			{
				if (!MultiplierService.MultipliersAvailable)
				{
					BKLoggingService.Log(String.Format("There was an error navigating to {0}", NavigationActionType.MultiplierUi), LogLevelType.Error);
				}
				else
				{
					ChangeMultiplierPanelVisibilitySignal.Dispatch(true);
				}
			}
		}

		private void PreformInviteAction()
		{
			ShowInvitePanelSignal.Dispatch(FacebookInviteSourceType.PromotionPopup);
		}

		/// <summary>
		/// Opens the mission panel with false, and only on the player's own board.
		/// </summary>
		private void PreformOpenQuestPanelAction()
		{
			if (BoardModel.IsOwnBoard)
			{
				OpenMissionPanelSignal.Dispatch(false);
			}
		}

		/// <summary>
		/// The Facebook connect popup is queued with Critical priority and no context object.
		/// </summary>
		private void PreformFacebookConnectAction()
		{
			ShowPopupData data = new ShowPopupData(PopupType.FacebookConnect, null, PopupPriorityType.Critical);
			ShowPopupSignal.Dispatch(data);
		}

		private void PreformOpenLeaderboardAction()
		{
			ShowLeaderboardPanelSignal.Dispatch();
		}

		private void PreformInAppAction(ItemsBundle bundle)
		{
			RequestItemPurchaseSignal.Dispatch(bundle, PurchaseItemSourceType.Promotion);
		}

		/// <summary>
		/// A null or empty URL is ignored rather than opened.
		/// </summary>
		private void PreformRedirectAction(string url)
		{
			if (!url.IsNullOrEmpty())
			{
				OpenURLUtil.OpenURL(url);
			}
		}

		private void PreformOpenSettingsAction()
		{
			ShowSettingsSignal.Dispatch();
		}

		/// <summary>
		/// Sends the bundle's package id straight to the game server. InAppPurchase instead hands
		/// the whole bundle to RequestItemPurchaseSignal. bundle must be non-null here.
		/// </summary>
		private void PreformItemBundleAction(ItemsBundle bundle)
		{
			GameServerMediatorService.RequestPurchaseItem(bundle.JellyPackageID, PurchaseItemSourceType.Promotion);
		}

		/// <summary>
		/// Opens whatever URL StoreUrlUtil reports for the current platform.
		/// </summary>
		private void PreformAppStoreAction()
		{
			string url = StoreUrlUtil.GetPlatformStoreUrl();
			OpenURLUtil.OpenURL(url);
		}
	}
}

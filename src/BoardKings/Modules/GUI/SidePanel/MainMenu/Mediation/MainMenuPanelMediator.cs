/*
 * Connects the side panel's main menu view to the rest of the game. Each menu button click
 * dispatches the signal that opens its panel, then MainMenuIconClickedSignal. That flag is true
 * for content shown inside the side panel and false otherwise, and the live-news mediator hides
 * its banner on false. Game signals refresh what the view shows: player data sets score, name and
 * Facebook flag, board updates refresh tile and police counts, and startup, instant login or
 * inventory changes reload the profile picture. When the side panel appears, counts, quest
 * interactivity, the video button and the inventory text are refreshed before the show animation.
 */
using System;
using BoardKings.GUI.MainMenu.Signals;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Signals;
using BoardKings.GUI.Invite.Signals;
using BoardKings.VideoReward;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.GUI.News.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Settings.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Analytics;
using BoardKings.Economy;
using BoardKings.Logs;
using BoardKings.Game.Signals;
using BoardKings.Inventory.Signals;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Player.Profile;
using BoardKings.GUI.SidePanel.Signals;
using strange.extensions.mediation.impl;
using BoardKings.Police;
using BoardKings.Gatcha;
using BoardKings.Game.StartupSequence.Signals;

namespace BoardKings.GUI.MainMenu {
	public class MainMenuPanelMediator : Mediator {
		[Inject]
		public IVendingMachineModel VendingMachineModel { get; private set; }

		[Inject]
		public MainMenuPanelView MainMenuMediatedView { get; set; }

		[Inject]
		public IBKVideoRewardAdapter BKVideoRewardAdapter { get; private set; }

		[Inject]
		public ShowLeaderboardPanelSignal ShowLeaderboardPanelSignal { get; set; }

		[Inject]
		public ShowNewsPanelSignal ShowNewsPanelSignal { get; set; }

		[Inject]
		public OpenInventoryPanelSignal OpenInventoryPanelSignal { get; set; }

		[Inject]
		public OpenShopSignal OpenShopSignal { get; set; }

		[Inject]
		public OpenQuestMenuPanelSignal OpenQuestMenuPanelSignal { get; set; }

		[Inject]
		public IPlayerModel Player { get; set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

		[Inject]
		public BoardDataUpdatedSignal BoardDataUpdatedSignal { get; set; }
		[Inject]
		public StartRewardVideoCardSequenceSignal StartRewardVideoCardSequenceSignal { get; set; }

		[Inject]
		public SidePanelWillAppearSignal SidePanelWillAppearSignal { get; set; }
		[Inject]
		public SidePanelWillDisappearSignal SidePanelWillDisappearSignal { get; set; }

		[Inject]
		public IProfilePictureProvider ProfilePictureProvider { get; set; }

		[Inject]
		public ShowSettingsSignal ShowSettingsSignal { get; set; }

		[Inject]
		public ShowInvitePanelSignal ShowInvitePanelSignal { get; set; }

		[Inject]
		public ForceShowInvitePanelSignal ForceShowInvitePanelSignal { get; set; }

		[Inject]
		public StartupSequenceCompleteSignal StartupSequenceCompleteSignal { get; set; }

		[Inject]
		public MainMenuIconClickedSignal MainMenuIconClickedSignal { get; set; }

		[Inject]
		public StartFacebookFriendsInviteSignal StartFacebookFriendsInviteSignal { get; set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		[Inject]
		public IBKFacebookService BKFacebookService { get; set; }

		[Inject]
		public IBoardModel BoardModel { get; set; }

		[Inject]
		public ILocalPlayerPoliceModel LocalPlayerPoliceModel { get; set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		[Inject]
		public InstantLoginCompletedSignal InstantLoginCompletedSignal { get; private set; }

		[Inject]
		public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }

		/// <summary>
		/// Every listener added here is removed in OnRemove with the same method reference. A
		/// listener added without its removal would keep the signal calling a mediator that has
		/// been removed.
		/// </summary>
		public override void OnRegister() {
			MainMenuMediatedView.LeaderboardClicked.AddListener(ShowLeaderboard);
			MainMenuMediatedView.NewsClicked.AddListener(ShowNews);
			MainMenuMediatedView.StoreClicked.AddListener(ShowStore);
			MainMenuMediatedView.QuestsClicked.AddListener(ShowQuests);
			MainMenuMediatedView.CollectionClicked.AddListener(ShowCollection);
			MainMenuMediatedView.SettingsClicked.AddListener(ShowSettings);
			MainMenuMediatedView.InviteClicked.AddListener(OnStartInvite);
			MainMenuMediatedView.ExtraCardClicked.AddListener(GetExtraCard);

			// The forced invite path goes through the same Facebook check as the menu's invite
			// button.
			ForceShowInvitePanelSignal.AddListener(OnStartInvite);

			PlayerDataChangedSignal.AddListener(OnPlayerDataChanged);
			BoardDataUpdatedSignal.AddListener(RefreshTileAndCopsCounts);

			SidePanelWillAppearSignal.AddListener(OnSidePanelWillAppear);
			SidePanelWillDisappearSignal.AddListener(OnSidePanelWillDisappear);
			StartupSequenceCompleteSignal.AddListener(GetProfilePicture);
			InstantLoginCompletedSignal.AddListener(GetProfilePicture);
			InventoryDataChangedSignal.AddListener(GetProfilePicture);
		}

		public override void OnRemove() {
			MainMenuMediatedView.LeaderboardClicked.RemoveListener(ShowLeaderboard);
			MainMenuMediatedView.NewsClicked.RemoveListener(ShowNews);
			MainMenuMediatedView.StoreClicked.RemoveListener(ShowStore);
			MainMenuMediatedView.QuestsClicked.RemoveListener(ShowQuests);
			MainMenuMediatedView.CollectionClicked.RemoveListener(ShowCollection);
			MainMenuMediatedView.SettingsClicked.RemoveListener(ShowSettings);
			MainMenuMediatedView.InviteClicked.RemoveListener(OnStartInvite);
			MainMenuMediatedView.ExtraCardClicked.RemoveListener(GetExtraCard);

			ForceShowInvitePanelSignal.RemoveListener(OnStartInvite);

			PlayerDataChangedSignal.RemoveListener(OnPlayerDataChanged);
			BoardDataUpdatedSignal.RemoveListener(RefreshTileAndCopsCounts);

			SidePanelWillAppearSignal.RemoveListener(OnSidePanelWillAppear);
			SidePanelWillDisappearSignal.RemoveListener(OnSidePanelWillDisappear);
			StartupSequenceCompleteSignal.RemoveListener(GetProfilePicture);
			InstantLoginCompletedSignal.RemoveListener(GetProfilePicture);
			InventoryDataChangedSignal.RemoveListener(GetProfilePicture);
		}

		/// <summary>
		/// This only hides the button; nothing in this mediator shows it again.
		/// </summary>
		private void CheckVideosAvailability() {
			if (!BKVideoRewardAdapter.IsEnabled) {
				MainMenuMediatedView.HideVideoButton();
			}
		}

		/// <summary>
		/// Runs on every side panel appearance, so counts and flags are refreshed before
		/// AnimateVisibility(true) starts. Quests are interactive only on the player's own board.
		/// </summary>
		private void OnSidePanelWillAppear() {
			CheckVideosAvailability();
			RefreshTileAndCopsCounts();
			MainMenuMediatedView.ApplyQuestsInteractivity(BoardModel.IsOwnBoard);
			MainMenuMediatedView.AnimateVisibility(true);
			MainMenuMediatedView.DisplayInventoryText(VendingMachineModel.IsGatchaUnlocked);
		}

		private void OnSidePanelWillDisappear() {
			MainMenuMediatedView.AnimateVisibility(false);
		}

		/// <summary>
		/// The loader is fetched for a clone of the player and reports sprites through
		/// UpdateSprite, which writes each sprite into the view's profile image. This runs on
		/// startup completion, on instant login and on every inventory change.
		/// </summary>
		private void GetProfilePicture() {
			Action<UnityEngine.Sprite> spriteAction = (sprite) => {
				MainMenuMediatedView.ProfileImage = sprite;
			};

			var loader = ProfilePictureProvider.GetProfilePictureLoader(Player.GetBasePlayerClone());
			loader.UpdateSprite = spriteAction;
		}

		private void ShowLeaderboard() {
			ShowLeaderboardPanelSignal.Dispatch();
			// True marks content that opens inside the side panel, so the live-news banner stays
			// up.
			MainMenuIconClickedSignal.Dispatch(true);
		}

		private void ShowNews() {
			ShowNewsPanelSignal.Dispatch();
			MainMenuIconClickedSignal.Dispatch(true);
		}

		/// <summary>
		/// False, as for store, quests and collection, makes the live-news mediator hide its
		/// banner.
		/// </summary>
		private void GetExtraCard() {
			StartRewardVideoCardSequenceSignal.Dispatch(RewardVideoSequenceTriggerType.Menu);
			MainMenuIconClickedSignal.Dispatch(false);
		}

		private void ShowCollection() {
			OpenInventoryPanelSignal.Dispatch(OpenInventorySourceType.Menu);
			MainMenuIconClickedSignal.Dispatch(false);
		}

		/// <summary>
		/// A logged-in player whose service does not request the invitable-friends permission goes
		/// straight to the Facebook invite, with false as the second argument. In any other case
		/// the invite panel opens and is reported as side-panel content.
		/// </summary>
		private void OnStartInvite(FacebookInviteSourceType source) {
			if (!BKFacebookService.IsRequestInvitableFriendsPermission && BKFacebookService.IsLoggedIn) {
				StartFacebookFriendsInviteSignal.Dispatch(source, false);
			}
			else {
				ShowInvitePanelSignal.Dispatch(source);
				MainMenuIconClickedSignal.Dispatch(true);
			}
		}

		/// <summary>
		/// The tile count is always shown. The police count is shown only when the board's police
		/// car limit is non-zero; a limit of 0 leaves the cops display untouched. Any exception
		/// from the models is logged at Exception level instead of reaching the signal.
		/// </summary>
		private void RefreshTileAndCopsCounts()
		{
			try {
				MainMenuMediatedView.DisplayTileCount(BoardModel.OwnBoardTileCount);
				var maximumPolicecVisibilityOnThisBoard = BoardModel.GetMaxPoliceCarLimit();
				if (maximumPolicecVisibilityOnThisBoard != 0) {
					MainMenuMediatedView.DisplayCopsCount(LocalPlayerPoliceModel.PoliceCount, BoardModel.GetMaxPoliceCarLimit());
				}
			} catch (Exception e) {
				BKLoggingService.Log(e.ToString(), MideRel.Logs.LogLevelType.Exception);
			}
		}

		/// <summary>
		/// Opens the shop from the menu on its premium purchase type.
		/// </summary>
		private void ShowStore() {
			OpenShopSignal.Dispatch(OpenShopSourceType.Menu, PurchaseItemType.Premium);
			MainMenuIconClickedSignal.Dispatch(false);
		}

		private void ShowQuests() {
			OpenQuestMenuPanelSignal.Dispatch();
			MainMenuIconClickedSignal.Dispatch(false);
		}

		private void ShowSettings() {
			ShowSettingsSignal.Dispatch();
			MainMenuIconClickedSignal.Dispatch(true);
		}

		/// <summary>
		/// Score, name and Facebook login state are read from their services on each player data
		/// change, since the signal carries no values.
		/// </summary>
		private void OnPlayerDataChanged() {
			MainMenuMediatedView.DisplayScore(Player.Score);
			MainMenuMediatedView.PlayerName = Player.Name;
			MainMenuMediatedView.IsFacebookUser = BKFacebookService.IsLoggedIn;
		}
	}
}

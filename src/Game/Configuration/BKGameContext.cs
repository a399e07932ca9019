using BoardKings.Admin;
using BoardKings.Analytics.Commands;
using BoardKings.Analytics.Signals;
using BoardKings.Appsflyer;
using BoardKings.Audio.Manager;
using BoardKings.Board;
using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Dice;
using BoardKings.Dice.Commands;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Commands;
using BoardKings.External.Facebook.Signals;
using BoardKings.FriendConnector.Signals;
using BoardKings.Game.Commands;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Fake;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.RemoteConfiguration;
using BoardKings.Game.RemoteConfiguration.Commands;
using BoardKings.Game.RemoteConfiguration.Signals;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.GameCamera;
using BoardKings.GameSettings;
using BoardKings.Grid;
using BoardKings.GUI.Leaderboard;
using BoardKings.GUI.Leaderboard.Communication.Commands;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Commands;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.SidePanel;
using BoardKings.GUI.Signals;
using BoardKings.GUI.TutorialPanel;
using BoardKings.GUI.UICanvas;
using BoardKings.Inventory;
using BoardKings.LayoutGame;
using BoardKings.LayoutGame.Signals;
using BoardKings.LayoutTransition;
using BoardKings.LayoutTransition.Signals;
using BoardKings.MiniGames.Destroy;
using BoardKings.MiniGames.Occupy;
using BoardKings.MiniGames.PiggyBank;
using BoardKings.MiniGames.PiggyBank.Communication.Commands;
using BoardKings.MiniGames.PiggyBank.Communication.Signals;
using BoardKings.MiniGames.Signals;
using BoardKings.Player.Commands;
using BoardKings.Player.Profile;
using BoardKings.Player.Signals;
using BoardKings.Police;
using BoardKings.Services;
using BoardKings.Themes;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.Twitter;
using BoardKings.Twitter.Popup;
using BoardKings.Twitter.Signals;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using BoardKings.VideoReward;
using BoardKings.VideoReward.Commands;
using MideRel.Appsflyer;
using MideRel.Appsflyer.Configuration;
using MideRel.Configuration.BuiltIn;
using MideRel.Configuration.Interfaces;
using MideRel.Facebook;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.Game.Configuration
{
	// The main scene's context. Its startup sequence (StartSignal and its commands, and Launch) is in BKGameContext.Startup.cs.
	public partial class BKGameContext : BKCommonContext
	{
		public BKGameContext(MonoBehaviour contextView) : base(contextView)
		{
		}

		private GameObject Root
		{
			get { return ((MonoBehaviour)contextView).gameObject; }
		}

		protected override void mapBindings()
		{
			base.mapBindings();
			BindModels();
			BindServices();
			BindSignals();
			BindCommands();
			BindMediators();
			BindStartupSequence();
		}

		partial void BindStartupSequence();

		private void BindModels()
		{
			injectionBinder.Bind<LoginContext>().ToSingleton();
			injectionBinder.Bind<IFeatureFlagsModel>().To<FeatureFlagsModel>().ToSingleton();
			injectionBinder.Bind<IGameSettingsModel>().To<GameSettingsModel>().ToSingleton();
			injectionBinder.Bind<IBoardModel>().To<BoardModel>().ToSingleton();
			injectionBinder.Bind<IGridModel>().To<GridModel>().ToSingleton();
			injectionBinder.Bind<IInventoryNewCollectedModel>().To<InventoryNewCollectedModel>().ToSingleton();
			injectionBinder.Bind<ILocalPlayerPoliceModel>().To<LocalPlayerPoliceModel>().ToSingleton();
			injectionBinder.Bind<ILeaderboardModel>().To<LeaderboardModel>().ToSingleton();
			injectionBinder.Bind<IAppsFlyerModel>().To<AppsFlyerModel>().ToSingleton();
			injectionBinder.Bind<IEconomyModel>().To<EconomyModel>().ToSingleton();

			// The admin's choices (such as the loading crasher's startup command to fail) hold for the next start too.
			if (injectionBinder.GetBinding<IAdminModel>() == null)
			{
				injectionBinder.Bind<IAdminModel>().To<AdminModel>().ToSingleton().CrossContext();
			}
		}

		private void BindServices()
		{
			var configurationManager = injectionBinder.GetInstance<IConfigurationManager>();

			injectionBinder.Bind<IDisplayManager>().To<DisplayManager.DisplayManager>().ToSingleton();
			injectionBinder.Bind<IServerTimeTranslator>().To<ServerTimeTranslator>().ToSingleton();
			injectionBinder.Bind<ITimerRunner>().ToValue(Root.AddComponent<TimerRunner>());
			injectionBinder.Bind<IWelcomePopupManager>().To<WelcomePopupManager>().ToSingleton();
			injectionBinder.Bind<IBKEventService>().To<BKEventService>().ToSingleton();
			injectionBinder.Bind<IStoreUrlUtility>().To<StoreUrlUtility>().ToSingleton();
			injectionBinder.Bind<IConnectivityService>().To<ConnectivityService>().ToSingleton();
			injectionBinder.Bind<IMockRequestHasher>().To<MockRequestHasher>().ToSingleton();
			injectionBinder.Bind<IRemoteConfigurationService>().To<MockRemoteConfigurationService>().ToSingleton();
			injectionBinder.Bind<IGameModeTransitionService>().To<GameModeTransitionService>().ToSingleton();
			injectionBinder.Bind<IGameCameraService>().To<GameCameraService>().ToSingleton();
			injectionBinder.Bind<IThemeAssetsProvider>().To<ThemeAssetsProvider>().ToSingleton();
			injectionBinder.Bind<IThemeAssetsLoader>().To<ThemeAssetsLoader>().ToSingleton();
			injectionBinder.Bind<IBuildingResourceProvider>().To<BuildingResourceProvider>().ToSingleton();
			injectionBinder.Bind<IBuildingPhotoBoothService>().To<BuildingPhotoBoothService>().ToSingleton();
			injectionBinder.Bind<IBuildingTileBuildingOffsetDictionary>().To<BuildingTileBuildingOffsetDictionary>().ToSingleton();
			injectionBinder.Bind<IGridBuilderService>().To<GridBuilderService>().ToSingleton();
			injectionBinder.Bind<IAudioManager>().To<AudioManager>().ToSingleton();
			injectionBinder.Bind<IMultiplierService>().To<MultiplierService>().ToSingleton();
			injectionBinder.Bind<ITransitionSequenceService>().To<TransitionSequenceService>().ToSingleton();
			injectionBinder.Bind<ISmartResourcePreloader>().To<SmartResourcePreloader>().ToSingleton();
			injectionBinder.Bind<IProfilePictureProvider>().To<ProfilePictureProvider>().ToSingleton();

			// Facebook: no sign-in here, the player stays a guest. Attribution: no conversion data arrives.
			injectionBinder.Bind<IFacebookManager>().To<JellyFacebookManager>().ToSingleton();
			injectionBinder.Bind<IBKFacebookService>().To<BKFacebookService>().ToSingleton();
			var appsflyerManager = new AppsflyerManager(configurationManager.GetConfiguration<AppsflyerConfiguration>()
				.GetAppsFlyerProvider(configurationManager.GetConfiguration<BuildConfiguration>().BundleId));
			appsflyerManager.Initialize();
			injectionBinder.Bind<IAppsflyerManager>().ToValue(appsflyerManager);
			injectionBinder.Bind<ITwitterManager>().To<SimpleTwitterManager>().ToSingleton();
			injectionBinder.Bind<ITwitterShareFlowManager>().To<TwitterShareFlowManager>().ToSingleton();
			injectionBinder.Bind<IShareGameService>().To<ShareGameService>().ToSingleton();
			injectionBinder.Bind<BKVideoRewardConfiguration>().ToValue(configurationManager.GetConfiguration<BKVideoRewardConfiguration>());
			injectionBinder.Bind<IBKVideoRewardAdapter>().To<BKVideoRewardAdapter>().ToSingleton();

			// what the scene holds: the UI canvas, the overlay manager and the root camera
			injectionBinder.Bind<ICanvasScreenManager>().ToValue(Root.GetComponentInChildren<CanvasScreenManager>(true));
			injectionBinder.Bind<IMainUICanvas>().ToValue(Root.GetComponentInChildren<MainUICanvas>(true));
			injectionBinder.Bind<IOverlayManager>().ToValue(Root.GetComponentInChildren<OverlayManager>(true));
			injectionBinder.Bind<IRootCameraController>().ToValue(Root.GetComponentInChildren<RootCamera>(true));
		}

		// signals that are injected or dispatched and have no command
		private void BindSignals()
		{
			injectionBinder.Bind<InitUIPanelSignal>().ToSingleton();
			injectionBinder.Bind<OpenUIPanelSignal>().ToSingleton();
			injectionBinder.Bind<CloseUIPanelSignal>().ToSingleton();
			injectionBinder.Bind<DestroyUIPanelSignal>().ToSingleton();
			injectionBinder.Bind<UIPanelOpenedSignal>().ToSingleton();
			injectionBinder.Bind<UIPanelClosedSignal>().ToSingleton();
			injectionBinder.Bind<ApplicationBackSignal>().ToSingleton();
			injectionBinder.Bind<ApplicationFocusSignal>().ToSingleton();
			injectionBinder.Bind<ApplicationPauseSignal>().ToSingleton();
			injectionBinder.Bind<ApplicationQuitSignal>().ToSingleton();
			injectionBinder.Bind<ContextBeingDestroyedSignal>().ToSingleton();
			injectionBinder.Bind<ShowFriendsManagementSignal>().ToSingleton();
			injectionBinder.Bind<CurrentFriendsBadgeChangedSignal>().ToSingleton();
			injectionBinder.Bind<SetMainUIVisibilitySignal>().ToSingleton();
			injectionBinder.Bind<EndOutOfRollsSignal>().ToSingleton();
			injectionBinder.Bind<OwnBoardDataInitializedSignal>().ToSingleton();
			injectionBinder.Bind<RequestThrowDiceSignal>().ToSingleton();
			injectionBinder.Bind<ThrowDiceStatusSignal>().ToSingleton();
			injectionBinder.Bind<ShowDiceThrowSignal>().ToSingleton();
			injectionBinder.Bind<DiceSummaryAnimationStartedSignal>().ToSingleton();
			injectionBinder.Bind<DiceFlowEndedSignal>().ToSingleton();
			injectionBinder.Bind<ShowPlayerMoveSignal>().ToSingleton();
			injectionBinder.Bind<PlayerSteppedSignal>().ToSingleton();
			injectionBinder.Bind<MovePlayerFinishedSignal>().ToSingleton();
			injectionBinder.Bind<PlayerHardMovedSignal>().ToSingleton();
			injectionBinder.Bind<SelfFocusPlayerSignal>().ToSingleton();
			injectionBinder.Bind<PlayerDataChangedSignal>().ToSingleton();
			injectionBinder.Bind<RequestBuildingUpgradeSignal>().ToSingleton();
			injectionBinder.Bind<ResponseBuildingUpgradeSuccessSignal>().ToSingleton();
			injectionBinder.Bind<BuildingTakenBackSignal>().ToSingleton();
			injectionBinder.Bind<BuildingDataChangedSignal>().ToSingleton();
			injectionBinder.Bind<BuildingFixedSignal>().ToSingleton();
			injectionBinder.Bind<DependencyUpgradedSignal>().ToSingleton();
			injectionBinder.Bind<TrainLevelUpMaxEnergyUpdatedSignal>().ToSingleton();
			injectionBinder.Bind<TransitionHasBegunSignal>().ToSingleton();
			injectionBinder.Bind<TransitionHasEndedSignal>().ToSingleton();
			injectionBinder.Bind<LayoutGameOperationDoneSignal>().ToSingleton();
			injectionBinder.Bind<MiniGameFinishedSignal>().ToSingleton();
			injectionBinder.Bind<PlatformerProgressionShowChestInfoSignal>().ToSingleton();
			injectionBinder.Bind<RequestPiggyBankMiniGameResultSignal>().ToSingleton();
			injectionBinder.Bind<FacebookInviteFinishedSignal>().ToSingleton();
			injectionBinder.Bind<TwitterPopupClosedSignal>().ToSingleton();
			injectionBinder.Bind<StartRewardVideoCardSequenceSignal>().ToSingleton();
		}

		private void BindCommands()
		{
			commandBinder.Bind<RequestGetEconomySignal>().To<RequestGetEconomyCommand>();
			commandBinder.Bind<ResponseValidationFailedSignal>().To<ResponseValidationFailedCommand>();
			commandBinder.Bind<ReconnectSignal>().To<ReconnectCommand>();
			commandBinder.Bind<ConnectToFacebookSignal>().To<ReconnectAsFacebookCommand>();
			commandBinder.Bind<ResponseLeaderboardSignal>().To<ResponseLeaderboardCommand>();
			commandBinder.Bind<StartOutOfRollsSignal>().To<OutOfRollsCommand>();
			commandBinder.Bind<StartOutOfCoinsSignal>().To<OutOfCoinsCommand>();
			commandBinder.Bind<ResponseDiceThrowSignal>().To<ResponseDiceThrowCommand>();
			commandBinder.Bind<StartDiceFlowSignal>().To<DiceFlowCommand>();
			commandBinder.Bind<MovePlayerSignal>().To<MovePlayerCommand>();
			commandBinder.Bind<ResponsePiggyBankMiniGameResultSignal>().To<ResponsePiggyBankReceiveResultCommand>();
			commandBinder.Bind<ReportAnalyticsErrorSignal>().To<AnalyticsReportErrorCommand>();
			commandBinder.Bind<ReportAnalyticsFacebookConnectedSignal>().To<AnalyticsReportFacebookConnectedCommand>();
			commandBinder.Bind<PlayerResourcesModifiedSignal>().To<AnalyticsUpdatePlayerResourcesCommand>();
			commandBinder.Bind<StartFacebookFriendsInviteSignal>().To<FacebookInviteFriendsCommand>();
		}

		private void BindMediators()
		{
			mediationBinder.Bind<ApplicationLifecycleView>().To<ApplicationLifecycleMediator>();
			mediationBinder.Bind<RootCamera>().To<RootCameraMediator>();
			mediationBinder.Bind<PopupManagerView>().To<PopupManagerMediator>();
			mediationBinder.Bind<PopupExitView>().To<PopupExitMediator>();
			mediationBinder.Bind<PopupCalculatingTournamentPrizesView>().To<PopupCalculatingTournamentPrizesMediator>();
			mediationBinder.Bind<PopupLandmarkUnlockedView>().To<PopupLandmarkUnlockedMediator>();
			mediationBinder.Bind<TutorialPanelView>().To<TutorialPanelMediator>();
			mediationBinder.Bind<SidePanelView>().To<SidePanelMediator>();
			mediationBinder.Bind<DiceAnimationView>().To<DiceAnimationMediator>();
			mediationBinder.Bind<DieView>().To<DieMediator>();
			mediationBinder.Bind<LayoutGameBubble>().To<LayoutGameBubbleMediator>();
			mediationBinder.Bind<MiniGamePiggyBankView>().To<MiniGamePiggyBankMediator>();
			mediationBinder.Bind<MiniGameOccupyView>().To<MiniGameOccupyMediator>();
			mediationBinder.Bind<MiniGameDestroyView>().To<MiniGameDestroyMediator>();
		}
	}
}

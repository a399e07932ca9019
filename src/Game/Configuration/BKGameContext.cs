/*
 * Builds the main scene's dependency graph. mapBindings runs the base context's bindings first,
 * then this file's models, services, shared signals, commands and mediators, then each area's
 * partial Bind method, and the startup sequence last. Models and most services are singletons
 * created on first request. The audio, effect, resources-indication and attribution managers, the
 * timer runner and the scene's UI components are created or looked up while binding, so the
 * configuration manager and the root game object must be available by then. Launch, defined with
 * the startup sequence, starts the game after all of this.
 */
using BoardKings.Admin;
using BoardKings.Analytics.Commands;
using BoardKings.Analytics.Signals;
using BoardKings.Appsflyer;
using BoardKings.AssetBundles;
using BoardKings.Audio.Manager;
using BoardKings.Audio.Music;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Board;
using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Cards.Context;
using BoardKings.Cards.Deck;
using BoardKings.Cards.Signals;
using BoardKings.DeepLink;
using BoardKings.Dice;
using BoardKings.Dice.Commands;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Effects;
using BoardKings.EngageButton;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Commands;
using BoardKings.External.Facebook.Signals;
using BoardKings.FriendConnector.Signals;
using BoardKings.GUI;
using BoardKings.GUI.Invite.Signals;
using BoardKings.GUI.Leaderboard;
using BoardKings.GUI.Leaderboard.Communication.Commands;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.GUI.LevelUp.Signals;
using BoardKings.GUI.MainButton.Signals;
using BoardKings.GUI.MainMenu.Signals;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.News.Signals;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Commands;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.GUI.Settings.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.SidePanel;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.GUI.Signals;
using BoardKings.GUI.TutorialPanel;
using BoardKings.GUI.UICanvas;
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
using BoardKings.Gatcha.Signals;
using BoardKings.Grid;
using BoardKings.Inventory;
using BoardKings.Inventory.Signals;
using BoardKings.LayoutGame;
using BoardKings.LayoutGame.Signals;
using BoardKings.LayoutTransition;
using BoardKings.LayoutTransition.Signals;
using BoardKings.LevelUp.Signals;
using BoardKings.MiniGames.Destroy;
using BoardKings.MiniGames.Occupy;
using BoardKings.MiniGames.PiggyBank;
using BoardKings.MiniGames.PiggyBank.Communication.Commands;
using BoardKings.MiniGames.PiggyBank.Communication.Signals;
using BoardKings.MiniGames.Signals;
using BoardKings.MissonQuest;
using BoardKings.Multipliers.Signals;
using BoardKings.Player;
using BoardKings.Player.Commands;
using BoardKings.Player.Profile;
using BoardKings.Player.Remote.Signals;
using BoardKings.Player.Signals;
using BoardKings.Police;
using BoardKings.Police.Signals;
using BoardKings.PopulationMoral;
using BoardKings.Progression;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Services;
using BoardKings.Steal;
using BoardKings.Steal.Signals;
using BoardKings.StickerSystem;
using BoardKings.Stickerbook.Signals;
using BoardKings.Themes;
using BoardKings.Themes.Signals;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.TrainSystem.Signals;
using BoardKings.Tutorial;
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
		/// <summary>
		/// The context view must be a MonoBehaviour, because Root casts it to one to reach its game
		/// object.
		/// </summary>
		public BKGameContext(MonoBehaviour contextView) : base(contextView)
		{
		}

		/// <summary>
		/// The context's game object. BindServices attaches the timer runner to it and searches its
		/// children for the scene's canvas, overlay and camera components.
		/// </summary>
		private GameObject Root
		{
			get { return ((MonoBehaviour)contextView).gameObject; }
		}

		/// <summary>
		/// The order of these calls matters. BindModels precedes BindTutorial, which reads
		/// IFeatureFlagsModel from the injector while binding. BindStartupSequence comes last
		/// because its GetInstance calls and command chain rely on bindings made before it. Moving
		/// a call ahead of a binding it resolves would make that resolution fail.
		/// </summary>
		protected override void mapBindings()
		{
			// The base bindings come before any of this class's own, and BindServices resolves
			// IConfigurationManager at its start, so that interface must be resolvable by then.
			base.mapBindings();
			BindModels();
			BindServices();
			BindSignals();
			BindCommands();
			BindMediators();
			BindServerModels();
			BindAnalytics();
			BindServer();
			BindBoard();
			BindMainPanel();
			BindBoardBuilder();
			BindShop();
			BindInventory();
			BindStickerBook();
			BindLayouts();
			BindTutorial();
			BindQuests();
			BindTrain();
			BindTournaments();
			BindCutscenes();
			BindStickers();
			BindSocial();
			BindAttack();
			BindFacebook();
			BindVideoRewards();
			BindAdmin();
			BindSettings();
			BindNavigation();
			BindStartupSequence();
		}

		// Each area's bindings that wait for classes still out of the build are in a file of their own (BKGameContext.<Area>.cs).
		partial void BindServerModels();
		/// <summary>
		/// By the C# rules for partial void methods, a declaration here with no body is removed
		/// together with its call in mapBindings. A declaration that has a body runs at its place
		/// in that order.
		/// </summary>
		partial void BindAnalytics();
		partial void BindServer();
		partial void BindBoard();
		partial void BindMainPanel();
		partial void BindBoardBuilder();
		partial void BindShop();
		partial void BindInventory();
		partial void BindStickerBook();
		partial void BindLayouts();
		partial void BindTutorial();
		partial void BindQuests();
		partial void BindTrain();
		partial void BindTournaments();
		partial void BindCutscenes();
		partial void BindStickers();
		partial void BindSocial();
		partial void BindAttack();
		partial void BindFacebook();
		partial void BindVideoRewards();
		partial void BindAdmin();
		partial void BindSettings();
		partial void BindNavigation();
		partial void BindStartupSequence();

		/// <summary>
		/// Each model here is a singleton, created on its first injection and then shared by every
		/// class that injects its interface. Later Bind methods can read them while binding, as
		/// BindTutorial does with the feature flags.
		/// </summary>
		private void BindModels()
		{
			// LoginContext, like CardContext below, is bound to its own concrete type, so classes
			// inject it by that type and not through an interface.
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
			injectionBinder.Bind<IPlayerModel>().To<PlayerModel>().ToSingleton();
			injectionBinder.Bind<CardContext>().ToSingleton();
			injectionBinder.Bind<IDeepLinkModel>().To<DeepLinkModel>().ToSingleton();
			injectionBinder.Bind<IKingStealModel>().To<KingStealModel>().ToSingleton();
			injectionBinder.Bind<IQuestModel>().To<QuestModel>().ToSingleton();
			injectionBinder.Bind<IMissionStateModel>().To<MissionStateModel>().ToSingleton();
			injectionBinder.Bind<IResourcesModel>().To<ResourcesModel>().ToSingleton();
			injectionBinder.Bind<ITutorialModel>().To<TutorialModel>().ToSingleton();

			// The admin's choices (such as the loading crasher's startup command to fail) hold for the next start too.
			if (injectionBinder.GetBinding<IAdminModel>() == null)
			{
				// The model is bound only when no binding exists yet, and CrossContext places it
				// in the injector shared across contexts. A context built again later finds that
				// binding and keeps the same AdminModel instead of creating a new one.
				injectionBinder.Bind<IAdminModel>().To<AdminModel>().ToSingleton().CrossContext();
			}
		}

		/// <summary>
		/// Binds the services, configures the audio, effect and attribution managers right away,
		/// then looks up the scene's UI components. IConfigurationManager is resolved once at the
		/// top and reused for every configuration read in this method.
		/// </summary>
		private void BindServices()
		{
			var configurationManager = injectionBinder.GetInstance<IConfigurationManager>();

			injectionBinder.Bind<IDisplayManager>().To<DisplayManager.DisplayManager>().ToSingleton();
			injectionBinder.Bind<IServerTimeTranslator>().To<ServerTimeTranslator>().ToSingleton();
			// AddComponent attaches a new TimerRunner to the root, so it lives and updates with
			// the context's game object. ToValue makes that one component the instance every
			// ITimerRunner injection receives.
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
			injectionBinder.Bind<IThemeChangeService>().To<ThemeChangeService>().ToSingleton();
			injectionBinder.Bind<BoardKings.Avatars.IAvatarsResourceProvider>().To<BoardKings.Avatars.AvatarsResourceProvider>().ToSingleton();
			injectionBinder.Bind<MideRel.PushNotifications.Interfaces.IPushNotificationsService>().To<MideRel.PushNotifications.Concrete.PushNotificationsService>().ToSingleton();
			injectionBinder.Bind<IBuildingResourceProvider>().To<BuildingResourceProvider>().ToSingleton();
			injectionBinder.Bind<BoardKings.Building.BuildingLoader.ILandmarkProvider>().To<LandmarkProvider>().ToSingleton();
			injectionBinder.Bind<IBuildingPhotoBoothService>().To<BuildingPhotoBoothService>().ToSingleton();
			injectionBinder.Bind<IBuildingTileBuildingOffsetDictionary>().To<BuildingTileBuildingOffsetDictionary>().ToSingleton();
			injectionBinder.Bind<IGridBuilderService>().To<GridBuilderService>().ToSingleton();
			// The GetInstance after this binding creates the AudioManager singleton now, during
			// binding, rather than at its first injection. Anything it injects must already be
			// bound at this point.
			injectionBinder.Bind<IAudioManager>().To<AudioManager>().ToSingleton();
			// the audio channels from the game's audio configuration; music and sound effects play on their named channels
			var audioManager = injectionBinder.GetInstance<IAudioManager>();
			// the game's configuration asset is not in the sources: the configuration has its defaults and lists no clips
			var audioConfiguration = configurationManager.GetConfiguration<BoardKings.Audio.Configuration.AudioManagerConfiguration>();
			// A null AudioResource is replaced by an empty SortedDictionary before
			// ConfigureAudioManager reads the configuration; a map that is already present is kept
			// as it is.
			audioConfiguration.AudioResource = audioConfiguration.AudioResource ?? new System.Collections.Generic.SortedDictionary<string, string>();
			audioConfiguration.ConfigureAudioManager(audioManager);
			// Both managers are built directly over the one configured IAudioManager instance,
			// each on the channel named by its AudioManagerConfiguration constant. Every
			// IMusicManager or ISFXManager injection gets that same object.
			injectionBinder.Bind<IMusicManager>().ToValue(new MusicManager(audioManager, BoardKings.Audio.Configuration.AudioManagerConfiguration.MUSIC_CHANNEL_NAME));
			injectionBinder.Bind<ISFXManager>().ToValue(new SFXManager(audioManager, BoardKings.Audio.Configuration.AudioManagerConfiguration.SFX_CHANNEL_NAME));
			injectionBinder.Bind<IMultiplierService>().To<MultiplierService>().ToSingleton();
			injectionBinder.Bind<ITransitionSequenceService>().To<TransitionSequenceService>().ToSingleton();
			injectionBinder.Bind<ISmartResourcePreloader>().To<SmartResourcePreloader>().ToSingleton();
			injectionBinder.Bind<IProfilePictureProvider>().To<ProfilePictureProvider>().ToSingleton();
			injectionBinder.Bind<IAssetBundleService>().To<AssetBundleService>().ToSingleton();
			injectionBinder.Bind<IBKCardDeckService>().To<BKCardDeckService>().ToSingleton();
			injectionBinder.Bind<IBackManager>().To<BackManager>().ToSingleton();
			// The configuration call below uses GetInstance, which creates the PooledEffectManager
			// singleton during binding so the effects can be registered on it. Later
			// IEffectManager injections receive that already configured instance.
			injectionBinder.Bind<IEffectManager>().To<PooledEffectManager>().ToSingleton();
			// the effects of the game's effect configuration, registered by name (the dice's landing and bounce, ...)
			configurationManager.GetConfiguration<BoardKings.Effects.Configuration.EffectManagerConfiguration>().Configure(injectionBinder.GetInstance<IEffectManager>());
			injectionBinder.Bind<IEngageButtonService>().To<EngageButtonService>().ToSingleton();
			injectionBinder.Bind<IPerksTimersService>().To<PerksTimersService>().ToSingleton();
			injectionBinder.Bind<IPerkNotificationsService>().To<PerkNotificationsService>().ToSingleton();
			injectionBinder.Bind<IPlayerEngagementService>().To<PlayerEngagementService>().ToSingleton();
			injectionBinder.Bind<IPopulationMoralService>().To<PopulationMoralService>().ToSingleton();
			injectionBinder.Bind<IProgressionService>().To<ProgressionService>().ToSingleton();
			injectionBinder.Bind<IStickerBookAssetProvider>().To<StickerBookAssetProvider>().ToSingleton();
			// one resources indication service under both of its interfaces
			injectionBinder.Bind<ResourcesIndicationService>().ToSingleton();
			// The first GetInstance creates the singleton and the second returns it, so both
			// ToValue bindings hold the same object. Binding each interface with its own
			// ToSingleton would give each interface a separate instance.
			injectionBinder.Bind<IResourcesIndicationService>().ToValue(injectionBinder.GetInstance<ResourcesIndicationService>());
			injectionBinder.Bind<IResourcesIndicationServiceUpdator>().ToValue(injectionBinder.GetInstance<ResourcesIndicationService>());

			// Facebook: no sign-in here, the player stays a guest. Attribution: no conversion data arrives.
			injectionBinder.Bind<IFacebookManager>().To<JellyFacebookManager>().ToSingleton();
			injectionBinder.Bind<IBKFacebookService>().To<BKFacebookService>().ToSingleton();
			// This manager is constructed directly with the configuration manager, not through
			// injection, so it exists as soon as binding reaches this line.
			injectionBinder.Bind<MideRel.SocialGameServices.ISocialGameServicesManager>().ToValue(new MideRel.SocialGameServices.SocialGameServicesManager(configurationManager));
			// The AppsFlyer provider comes from its configuration, with the build's bundle id as
			// the argument. Initialize runs before the binding, so every IAppsflyerManager
			// injection receives a manager that is already initialized.
			var appsflyerManager = new AppsflyerManager(configurationManager.GetConfiguration<AppsflyerConfiguration>()
				.GetAppsFlyerProvider(configurationManager.GetConfiguration<BuildConfiguration>().BundleId));
			appsflyerManager.Initialize();
			injectionBinder.Bind<IAppsflyerManager>().ToValue(appsflyerManager);
			injectionBinder.Bind<ITwitterManager>().To<SimpleTwitterManager>().ToSingleton();
			injectionBinder.Bind<ITwitterShareFlowManager>().To<TwitterShareFlowManager>().ToSingleton();
			injectionBinder.Bind<IShareGameService>().To<ShareGameService>().ToSingleton();
			// The configuration object itself is bound as a value, so classes can inject
			// BKVideoRewardConfiguration directly. The adapter bound next is a singleton created
			// on first request.
			injectionBinder.Bind<BKVideoRewardConfiguration>().ToValue(configurationManager.GetConfiguration<BKVideoRewardConfiguration>());
			injectionBinder.Bind<IBKVideoRewardAdapter>().To<BKVideoRewardAdapter>().ToSingleton();

			// what the scene holds: the UI canvas, the overlay manager and the root camera
			injectionBinder.Bind<ICanvasScreenManager>().ToValue(Root.GetComponentInChildren<CanvasScreenManager>(true));
			// GetComponentInChildren with true also searches inactive children, so these
			// components are found even when their objects start disabled. Each binding holds the
			// single component found at this moment.
			injectionBinder.Bind<IMainUICanvas>().ToValue(Root.GetComponentInChildren<MainUICanvas>(true));
			injectionBinder.Bind<IOverlayManager>().ToValue(Root.GetComponentInChildren<OverlayManager>(true));
			injectionBinder.Bind<IRootCameraController>().ToValue(Root.GetComponentInChildren<RootCamera>(true));
		}

		// signals that are injected or dispatched and have no command
		private void BindSignals()
		{
			// ToSingleton gives one instance per signal type for the whole context. A listener
			// added by one mediator or command then hears a dispatch made by any other class,
			// which separate instances would not allow.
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
			// A listener must be added before a dispatch to hear it, since a signal keeps no
			// record of earlier dispatches. The board, dice, movement and building signals below
			// follow this rule like the rest.
			injectionBinder.Bind<OwnBoardDataInitializedSignal>().ToSingleton();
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
			injectionBinder.Bind<QuestViewOpenedSignal>().ToSingleton();
			injectionBinder.Bind<StartAttackDiceFlowSignal>().ToSingleton();
			injectionBinder.Bind<ApplyNewThemeSignal>().ToSingleton();
			injectionBinder.Bind<PresentThemeSelectionSignal>().ToSingleton();
			injectionBinder.Bind<AvatarChangeAppearanceSignal>().ToSingleton();
			injectionBinder.Bind<BackPanelLongPressSignal>().ToSingleton();
			injectionBinder.Bind<BackPanelViewClickSignal>().ToSingleton();
			injectionBinder.Bind<BackPanelViewPointerDownSignal>().ToSingleton();
			injectionBinder.Bind<BackPanelWorldObjectClickedSignal>().ToSingleton();
			injectionBinder.Bind<BoardDataUpdatedSignal>().ToSingleton();
			injectionBinder.Bind<CreditsClickedSignal>().ToSingleton();
			injectionBinder.Bind<DiceAnimationStartedSignal>().ToSingleton();
			injectionBinder.Bind<DiceHideSignal>().ToSingleton();
			injectionBinder.Bind<DiceIdChangedSignal>().ToSingleton();
			injectionBinder.Bind<DicePrefabChangedSignal>().ToSingleton();
			injectionBinder.Bind<DieHitGroundSignal>().ToSingleton();
			injectionBinder.Bind<DispatchPoliceToTileSignal>().ToSingleton();
			injectionBinder.Bind<HighlightBackgroundSignal>().ToSingleton();
			injectionBinder.Bind<InventoryDataChangedSignal>().ToSingleton();
			injectionBinder.Bind<JailPlayerSignal>().ToSingleton();
			injectionBinder.Bind<LandingQuestUpdatedSignal>().ToSingleton();
			injectionBinder.Bind<LevelUpPanelOpenedSignal>().ToSingleton();
			injectionBinder.Bind<LoadNewsSignal>().ToSingleton();
			injectionBinder.Bind<MainMenuButtonClickedSignal>().ToSingleton();
			injectionBinder.Bind<MainMenuIconClickedSignal>().ToSingleton();
			injectionBinder.Bind<ModifyCurrentBoardOwnerResourcesSignal>().ToSingleton();
			injectionBinder.Bind<ModifyCurrentBoardOwnerScoreSignal>().ToSingleton();
			injectionBinder.Bind<NextThemeToUnlockScoreChangedSignal>().ToSingleton();
			injectionBinder.Bind<PlayerKeysUpdatedSignal>().ToSingleton();
			injectionBinder.Bind<PreLevelUpSignal>().ToSingleton();
			injectionBinder.Bind<QuestDataChangedSignal>().ToSingleton();
			injectionBinder.Bind<RefreshPoliceCarsSignal>().ToSingleton();
			injectionBinder.Bind<SetStorytellerSortSignal>().ToSingleton();
			injectionBinder.Bind<ShopDidDisappearSignal>().ToSingleton();
			injectionBinder.Bind<ShowBKResourceChangeIndicatorSignal>().ToSingleton();
			injectionBinder.Bind<ShowGatchaSignal>().ToSingleton();
			injectionBinder.Bind<HideGatchaSignal>().ToSingleton();
			injectionBinder.Bind<GatchaHiddenSignal>().ToSingleton();
			injectionBinder.Bind<VendingMachineEnterAnimationStartedSignal>().ToSingleton();
			injectionBinder.Bind<ShowInvitePanelSignal>().ToSingleton();
			injectionBinder.Bind<ShowLeaderboardPanelSignal>().ToSingleton();
			injectionBinder.Bind<ShowNewsPanelSignal>().ToSingleton();
			injectionBinder.Bind<ShowResourceChangeIndicatorSignal>().ToSingleton();
			injectionBinder.Bind<ShowSettingsSignal>().ToSingleton();
			injectionBinder.Bind<SidePanelContentWillChangeSignal>().ToSingleton();
			injectionBinder.Bind<SidePanelWillAppearSignal>().ToSingleton();
			injectionBinder.Bind<SidePanelWillDisappearSignal>().ToSingleton();
			injectionBinder.Bind<ChangeMultiplierPanelVisibilitySignal>().ToSingleton();
			injectionBinder.Bind<MultiplierPanelVisibilityChangingSignal>().ToSingleton();
			injectionBinder.Bind<StartCardFlowSignal>().ToSingleton();
			injectionBinder.Bind<StartStealFlowSignal>().ToSingleton();
			injectionBinder.Bind<StartTravelToRemoteBoardTrainSequenceSignal>().ToSingleton();
			injectionBinder.Bind<StickerAlbumSelectionClosedSignal>().ToSingleton();
		}

		/// <summary>
		/// Each signal here runs its command whenever it is dispatched. Unlike the startup and
		/// tutorial chains, none of these bindings is InSequence or Once, so they fire as often as
		/// their signals do and none waits for another.
		/// </summary>
		private void BindCommands()
		{
			commandBinder.Bind<RequestGetEconomySignal>().To<RequestGetEconomyCommand>();
			commandBinder.Bind<ResponseValidationFailedSignal>().To<ResponseValidationFailedCommand>();
			commandBinder.Bind<ReconnectSignal>().To<ReconnectCommand>();
			commandBinder.Bind<ConnectToFacebookSignal>().To<ReconnectAsFacebookCommand>();
			commandBinder.Bind<LogoutToPreloaderSignal>().To<LogoutToPreloaderCommand>();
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

		/// <summary>
		/// Each view class is paired with a mediator type. A mediator is created and injected for
		/// every instance of the view that registers with the context, and it serves that one view.
		/// </summary>
		private void BindMediators()
		{
			mediationBinder.Bind<ApplicationLifecycleView>().To<ApplicationLifecycleMediator>();
			// RootCamera is mediated here and is also bound as IRootCameraController in
			// BindServices, so the one component found in the scene serves both roles.
			mediationBinder.Bind<RootCamera>().To<RootCameraMediator>();
			mediationBinder.Bind<GameCameraSelectorView>().To<GameCameraSelectorMediator>();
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

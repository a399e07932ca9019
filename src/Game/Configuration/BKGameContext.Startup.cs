using Assets.Scripts.Game.StartupSequence.Commands;
using BoardKings.Game.Commands;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.Session;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.GameSettings.Commands;
using BoardKings.Logs;
using BoardKings.PlayerTrial.Commands;
using BoardKings.PlayerTrial.Signals;
using BoardKings.Shop.Commands;
using BoardKings.Soomla;
using MideRel.Configuration.Interfaces;
using MideRel.ServerComms.Interfaces;
using strange.extensions.command.api;

namespace BoardKings.Game.Configuration
{
	// The startup sequence: StartSignal runs its commands in order; a command that retains holds the sequence until it releases.
	// Boot (the game settings, the configuration, the dev environment's choice, the asset bundles' manifest, the resource providers), then pre-login, login and
	// PostLoginCommand (BKGameContext.Login.cs), then post-login: the current board's buildings fetched and awaited, the friends'
	// pictures awaited, the services' and the scene's set-up, CheckStartTutorial (a player on the tutorial logs in again, through the
	// tutorial's mock server at its start, or with the tutorial finished at its skip: the instant login of BKGameContext.Login.cs builds
	// the board), the sticker book's login and storyteller (StickerBookSetup, StorytellerSetup: a player past the tutorial),
	// RequestMissionsLogin (the missions' login: the mission, its wheel's perk timer and the platformers' bundles),
	// PromotionLogin (the mock's promotions for the promotion chain and the navigation offer), NavigationButtonSetup (the offer, if
	// the login gives one), StartPerksTimers (the free economy's timers, once the tutorial is over), PostLoginAnalytics (it reads
	// the inventory that the board's login fills), InitializeCutsceneSubsystems (the cutscenes' train, bunnies, camera and time), SetLayoutQuestCutscene (the login's new-layout quest and its items handed to
	// LayoutQuestService), WaitForOpenningSequence (the board built and its opening played), StartupSequenceComplete (the loading
	// at 100 %) and OpenLevelUpPopupStartup (a login's pending perks: the town hall's level-up panel).
	// Every step that reports loading progress (IBKLoadingService.ReportProgress<T>) is registered here: RegisterProgressUpdater<T>().
	// Not in the sequence: StartupPromotionChain (PopupDynamicIAP, the popup it shows, is out);
	// StartupMusic plays the board's music, whose clips the sources do
	// not hold (the audio configuration lists none). The startup's popups and KickstartPostLoginSequence are not bound yet.
	public partial class BKGameContext
	{
		partial void BindStartupSequence()
		{
			injectionBinder.Bind<ISessionModel>().To<SessionModel>().ToSingleton();

			// the communicator that BKServerConfiguration chooses: with Mock set, the game's own MockServer answers
			var serverConfiguration = injectionBinder.GetInstance<IConfigurationManager>().GetConfiguration<BKServerConfiguration>();
			injectionBinder.Bind<IServerCommunicator>().ToValue(serverConfiguration.Instatiate(injectionBinder.GetInstance<IBKLoggingService>()));

			var loadingService = injectionBinder.GetInstance<IBKLoadingService>();
			loadingService.RegisterProgressUpdater<LoadGameSettingsCommand>();
			loadingService.RegisterProgressUpdater<LoadConfigurationCommand>();
			loadingService.RegisterProgressUpdater<AssetBundleManifestSetupCommand>();
			loadingService.RegisterProgressUpdater<InitializeResourceProvidersCommand>();
			loadingService.RegisterProgressUpdater<ResourcePredictPreloadCommand>();
			loadingService.RegisterProgressUpdater<InitializeVideoRewardAdapterCommand>();
			loadingService.RegisterProgressUpdater<InitializeSoomlaCommand>();
			loadingService.RegisterProgressUpdater<CheckStartTutorialCommand>();
			loadingService.RegisterProgressUpdater<StartupSequenceCompleteCommand>();

			injectionBinder.Bind<LoadedGameVisibleSignal>().ToSingleton();
			injectionBinder.Bind<StartupSequenceCompleteSignal>().ToSingleton();
			injectionBinder.Bind<TrialInitializedSignal>().ToSingleton();

			var sequence = commandBinder.Bind<StartSignal>()
				.To<StartCommand>()
				.To<LoadGameSettingsCommand>()
				.To<LoadConfigurationCommand>()
				.To<WaitForSetUpDevEnvironmentCommand>()
				.To<AssetBundleManifestSetupCommand>()
				.To<InitializeResourceProvidersCommand>()
				.To<ResourcePredictPreloadCommand>();
			BindLoginSteps(sequence, loadingService);
			sequence
				.To<StartFetchingCurrentBoardBuildingsCommand>()
				.To<WaitForCurrentBoardBuildingsCommand>()
				.To<StartDownloadingUnavailableBuildingsCommand>()
				.To<WaitForFriendsPicturesCacheCommand>()
				.To<InitializeVideoRewardAdapterCommand>()
				.To<InitializeSoomlaCommand>()
				.To<InitializeShopAutomationCommand>()
				.To<SpecialOfferSetUpCommand>()
				.To<InitializeTrialCommand>()
				.To<CheckStartTutorialCommand>()
				.To<BoardKings.StickerSystem.StickerBookSetupCommand>()
				.To<BoardKings.StickerSystem.StorytellerSetupCommand>()
				.To<BoardKings.MissonQuest.Commands.RequestMissionsLoginCommand>()
				.To<PromotionLoginCommand>()
				.To<NavigationButtonSetupCommand>()
				.To<StartPerksTimersCommand>()
				.To<PostLoginAnalyticsCommand>()
				.To<InitializeCutsceneSubsystemsCommand>()
				.To<SetLayoutQuestCutsceneCommand>()
				.To<WaitForOpenningSequenceCommand>()
				.To<StartupSequenceCompleteCommand>()
				.To<OpenLevelUpPopupStartupCommand>()
				.InSequence()
				.Once();
		}

		// pre-login, login and post-login (BKGameContext.Login.cs)
		partial void BindLoginSteps(ICommandBinding sequence, IBKLoadingService loadingService);

		public override void Launch()
		{
			injectionBinder.GetInstance<StartSignal>().Dispatch();
		}
	}
}

using BoardKings.Game.Commands;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.Session;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.GameSettings.Commands;
using BoardKings.Logs;
using MideRel.Configuration.Interfaces;
using MideRel.ServerComms.Interfaces;

namespace BoardKings.Game.Configuration
{
	// The startup sequence: StartSignal runs its commands in order; a command that retains holds the sequence until it releases.
	// The steps after the boot steps join the list in this order as they come into the build:
	// boot (WaitForSetUpDevEnvironment, AssetBundleManifestSetup between LoadConfiguration and InitializeResourceProviders),
	// pre-login (PreLogin, RegisterPushNotifications, StartSocialLogin, FacebookLogin,
	// WaitForPreLogin, WaitForPush, WaitForSocialLogin), login (Login, PostLoginAnalytics, ValidateUserWithTermsAndConditions,
	// InitializeLoginSettingsModel), post-login (PostLogin, StartFetchingCurrentBoardBuildings, WaitForCurrentBoardBuildings,
	// StartDownloadingUnavailableBuildings, WaitForFriendsPicturesCache, the services' and scene's setup commands, CheckStartTutorial,
	// WaitForOpenningSequence, StartupSequenceComplete), then the startup popups and KickstartPostLoginSequence.
	// A step that reports loading progress (IBKLoadingService.ReportProgress<T>) is registered here too: RegisterProgressUpdater<T>().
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
			loadingService.RegisterProgressUpdater<InitializeResourceProvidersCommand>();
			loadingService.RegisterProgressUpdater<ResourcePredictPreloadCommand>();

			commandBinder.Bind<StartSignal>()
				.To<StartCommand>()
				.To<LoadGameSettingsCommand>()
				.To<LoadConfigurationCommand>()
				.To<InitializeResourceProvidersCommand>()
				.To<ResourcePredictPreloadCommand>()
				.To<CacheFriendsPicturesCommand>()
				.InSequence()
				.Once();
		}

		public override void Launch()
		{
			injectionBinder.GetInstance<StartSignal>().Dispatch();
		}
	}
}

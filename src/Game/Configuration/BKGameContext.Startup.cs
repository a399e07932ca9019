using BoardKings.Game.Commands;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.Session;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.GameSettings.Commands;
using BoardKings.Logs;
using MideRel.Configuration.Interfaces;
using MideRel.ServerComms.Interfaces;
using strange.extensions.command.api;

namespace BoardKings.Game.Configuration
{
	// The startup sequence: StartSignal runs its commands in order; a command that retains holds the sequence until it releases.
	// The steps join the list in this order as they come into the build:
	// boot (WaitForSetUpDevEnvironment, AssetBundleManifestSetup between LoadConfiguration and InitializeResourceProviders),
	// pre-login, login and the first post-login steps (BKGameContext.Login.cs), then post-login (StartFetchingCurrentBoardBuildings, WaitForCurrentBoardBuildings,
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

			var sequence = commandBinder.Bind<StartSignal>()
				.To<StartCommand>()
				.To<LoadGameSettingsCommand>()
				.To<LoadConfigurationCommand>()
				.To<InitializeResourceProvidersCommand>()
				.To<ResourcePredictPreloadCommand>()
				.To<CacheFriendsPicturesCommand>();
			BindLoginSteps(sequence, loadingService);
			sequence.InSequence().Once();
		}

		// pre-login, login and post-login (BKGameContext.Login.cs)
		partial void BindLoginSteps(ICommandBinding sequence, IBKLoadingService loadingService);

		public override void Launch()
		{
			injectionBinder.GetInstance<StartSignal>().Dispatch();
		}
	}
}

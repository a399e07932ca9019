using BoardKings.Admin;
using BoardKings.Game.Commands;
using BoardKings.Game.Session;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Context;

namespace BoardKings.Game.Configuration
{
	// The startup sequence: StartSignal runs its commands in order; a command that retains holds the sequence until it releases.
	// The steps after StartCommand join the list in this order as they come into the build:
	// boot (LoadGameSettings, LoadConfiguration, WaitForSetUpDevEnvironment, AssetBundleManifestSetup, InitializeResourceProviders,
	// ResourcePredictPreload, CacheFriendsPictures), pre-login (PreLogin, RegisterPushNotifications, StartSocialLogin, FacebookLogin,
	// WaitForPreLogin, WaitForPush, WaitForSocialLogin), login (Login, PostLoginAnalytics, ValidateUserWithTermsAndConditions,
	// InitializeLoginSettingsModel), post-login (PostLogin, StartFetchingCurrentBoardBuildings, WaitForCurrentBoardBuildings,
	// StartDownloadingUnavailableBuildings, WaitForFriendsPicturesCache, the services' and scene's setup commands, CheckStartTutorial,
	// WaitForOpenningSequence, StartupSequenceComplete), then the startup popups and KickstartPostLoginSequence.
	// A step that reports loading progress (IBKLoadingService.ReportProgress<T>) is registered here too: RegisterProgressUpdater<T>().
	public partial class BKGameContext
	{
		partial void BindStartupSequence()
		{
			injectionBinder.Bind<LoginContext>().ToSingleton();
			injectionBinder.Bind<ISessionModel>().To<SessionModel>().ToSingleton();

			// The admin's choices (such as the loading crasher's startup command to fail) hold for the next start too.
			if (injectionBinder.GetBinding<IAdminModel>() == null)
			{
				injectionBinder.Bind<IAdminModel>().To<AdminModel>().ToSingleton().CrossContext();
			}

			commandBinder.Bind<StartSignal>()
				.To<StartCommand>()
				.InSequence()
				.Once();
		}

		public override void Launch()
		{
			injectionBinder.GetInstance<StartSignal>().Dispatch();
		}
	}
}

using BoardKings.Game.Commands;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.Game.StartupSequence.Signals;
using strange.extensions.command.api;

namespace BoardKings.Game.Configuration
{
	// The startup's pre-login (the prelogin data, push notifications, the social login, each started and then awaited; a Facebook
	// session's Facebook login, which holds the sequence until Facebook answers, and on a refusal shows the CantConnectFacebook popup),
	// the login through IGameServerMediatorService (the mock server answers) and the first post-login steps:
	// the login settings that the terms of use read, then PostLoginCommand (the player, the inventory and the board).
	// The instant login (StartInstantLoginSignal, at the tutorial's start and at its skip or end) logs in again and rebuilds the board.
	public partial class BKGameContext
	{
		partial void BindLoginSteps(ICommandBinding sequence, IBKLoadingService loadingService)
		{
			loadingService.RegisterProgressUpdater<PreLoginCommand>();
			loadingService.RegisterProgressUpdater<RegisterPushNotificationsCommand>();
			loadingService.RegisterProgressUpdater<StartSocialLoginCommand>();
			loadingService.RegisterProgressUpdater<FacebookLoginCommand>();
			loadingService.RegisterProgressUpdater<LoginCommand>();
			loadingService.RegisterProgressUpdater<PostLoginCommand>();

			sequence
				.To<PreLoginCommand>()
				.To<RegisterPushNotificationsCommand>()
				.To<StartSocialLoginCommand>()
				.To<FacebookLoginCommand>()
				.To<WaitForPreLoginCommand>()
				.To<WaitForPushCommand>()
				.To<WaitForSocialLoginCommand>()
				.To<LoginCommand>()
				.To<InitializeLoginSettingsModelCommand>()
				.To<ValidateUserWithTermsAndConditionsCommand>()
				.To<PostLoginCommand>();

			injectionBinder.Bind<InstantLoginCompletedSignal>().ToSingleton();
			commandBinder.Bind<StartInstantLoginSignal>()
				.To<StartInstantLoginCommand>()
				.To<LoginCommand>()
				.To<InitializeLoginSettingsModelCommand>()
				.To<PostLoginCommand>()
				.To<CompleteInstantLoginCommand>()
				.InSequence();
			commandBinder.Bind<DisplayLoginRewardsSignal>().To<DisplayLoginRewardsCommand>();
			// the Facebook login (a Facebook session's) starts caching the friends' pictures, awaited after the login
			commandBinder.Bind<CacheFriendsPicturesSignal>().To<CacheFriendsPicturesCommand>();
		}
	}
}

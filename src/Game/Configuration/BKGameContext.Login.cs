using BoardKings.Game.StartupSequence.Commands;
using strange.extensions.command.api;

namespace BoardKings.Game.Configuration
{
	// The startup's pre-login (the prelogin data, push notifications, the social login, each started and then awaited),
	// the login through IGameServerMediatorService (the mock server answers) and the first post-login steps.
	public partial class BKGameContext
	{
		partial void BindLoginSteps(ICommandBinding sequence, IBKLoadingService loadingService)
		{
			loadingService.RegisterProgressUpdater<PreLoginCommand>();
			loadingService.RegisterProgressUpdater<RegisterPushNotificationsCommand>();
			loadingService.RegisterProgressUpdater<StartSocialLoginCommand>();
			loadingService.RegisterProgressUpdater<LoginCommand>();
			loadingService.RegisterProgressUpdater<PostLoginCommand>();
			loadingService.RegisterProgressUpdater<StartupSequenceCompleteCommand>();

			sequence
				.To<PreLoginCommand>()
				.To<RegisterPushNotificationsCommand>()
				.To<StartSocialLoginCommand>()
				.To<WaitForPreLoginCommand>()
				.To<WaitForPushCommand>()
				.To<WaitForSocialLoginCommand>()
				.To<LoginCommand>()
				.To<PostLoginAnalyticsCommand>()
				.To<ValidateUserWithTermsAndConditionsCommand>()
				.To<InitializeLoginSettingsModelCommand>()
				.To<PostLoginCommand>()
				.To<StartupSequenceCompleteCommand>();
		}
	}
}

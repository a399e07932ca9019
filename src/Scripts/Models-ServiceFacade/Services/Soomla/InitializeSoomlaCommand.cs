using BoardKings.Game;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.Logs;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using Soomla.Traceback;

namespace BoardKings.Soomla
{
	public class InitializeSoomlaCommand : BaseStartupCommand
	{
		public InitializeSoomlaCommand()
		{
		}

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		[Inject]
		public IBKLoadingService LoadingService { get; private set; }

		[Inject]
		public IConfigurationManager ConfigurationManager { get; private set; }


		protected override void InternalExecute(bool forceFail)
		{
			IJellyLogger logger = BKLoggingService.GetLogger("SoomlaTraceback");

			if (forceFail)
			{
				// we want to proceed with starting up the game even with bad config.
				LoadingService.ReportProgress<InitializeSoomlaCommand>(1f);

				logger.Log("Cannot initialize Soomla Traceback SDK - server settings for Soomla were not supplied", LogLevelType.Error);
				return;
			}

			try
			{
				SoomlaConfiguration config = ConfigurationManager.GetConfiguration<SoomlaConfiguration>();
				SoomlaConfig soomlaConfig = new SoomlaConfig();

				soomlaConfig.TestMode = config.IsTestMode;
				soomlaConfig.UserId = LoginContext.LoginResponse.Player.PublicPlayerId;

				// We don't use versions, so disable version validation.
				soomlaConfig.ValidateVersions = false;

				// We don't use Ad traffic, so no need to collect IDFA
				soomlaConfig.CollectAdvertisingId = false;

				soomlaConfig.SendAttributionData = false;

				SoomlaTraceback.Initialize(config.AppKey, soomlaConfig);
			}
			catch (System.Exception ex)
			{
				logger.Log("Failed to initialize Soomla Traceback: " + ex.Message, LogLevelType.Error);
			}

			// inform startup service that this command has completed its task
			LoadingService.ReportProgress<InitializeSoomlaCommand>(1f);

		}
	}
}

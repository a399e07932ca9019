/*
 * Final startup step: it reports game-loaded analytics, raises the completion signal, reports full
 * loading progress, marks the login sequence finished and sends a start-game event, in that order.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Game.StartupSequence.Signals;
using RSG;
using strange.extensions.command.impl;
using strange.extensions.injector.api;


namespace BoardKings.Game.StartupSequence.Commands
{
	public class StartupSequenceCompleteCommand : BaseStartupCommand
	{
		# region Dependencies

		[Inject]
		public IBKLoadingService LoadingService { get; private set; }

		[Inject]
		public StartupSequenceCompleteSignal StartupSequenceCompleteSignal { get; private set; }

		#endregion

		public StartupSequenceCompleteCommand() :
			base() { }

		#region BaseCommand callback implementation

		protected override void InternalExecute (bool forceFail)
		{
			// When forced to fail the command is retained and never released here, so none of the
			// completion steps run.
			if (forceFail) {
				this.Retain();
				return;
			}

			// Report to analytics
			this.ReportToAnalytics();

			// Diapatch signal
			StartupSequenceCompleteSignal.Dispatch();

			// Report onto Loading service
			LoadingService.ReportProgress<StartupSequenceCompleteCommand>( 1f );

			// Set game login sequence finished flag
			this.LoginContext.LoginSequenceFinished = true;

			// The start-game event goes out through the anonymous analytics path, separately from
			// the preloading report made first.
			this.SendStartGameEvent();
		}

		private void ReportToAnalytics() {
			var gameLoadedEvent = new BKAnalyticsEventGameLoaded();
			this.ReportPreloadingAnalyticsEvent( gameLoadedEvent );
		}

		private void SendStartGameEvent(){
			var startGameEvent = new BKAnalyticsStartGameEvent();
			BKAnalyticsManager.SendAnonymousEvent( startGameEvent );
		}

		#endregion
	}
}

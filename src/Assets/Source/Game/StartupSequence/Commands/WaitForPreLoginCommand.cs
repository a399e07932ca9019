/*
 * Holds the startup sequence until the pre-login promise resolves, first recording whether it is
 * still pending.
 */
using BoardKings.Analytics.Events.Preloading;
using strange.extensions.promise.impl;


namespace BoardKings.Game.StartupSequence.Commands
{
	public class WaitForPreLoginCommand : BaseStartupCommand
	{
		public WaitForPreLoginCommand() :
			base() { }


		#region BaseCommand callback implementation

		protected override void InternalExecute (bool forceFail)
		{
			// Retaining before the forceFail check means a forced failure leaves the command
			// waiting with no release.
			this.Retain ();
			this.ReportWaitingToAnalytics ();

			if (forceFail)
				return;

			// Then only runs on resolve, so a rejected promise keeps the command retained.
			LoginContext.PreLoginPromise
				.Then( this.Release );
		}


		private void ReportWaitingToAnalytics() {
			var waitEvent = new BKAnalyticsEventWaitingForPrelogin () {
				IsWaiting = this.LoginContext.PreLoginPromise.State == BasePromise.PromiseState.Pending
			};
			this.ReportPreloadingAnalyticsEvent (waitEvent);
		}

		#endregion
	}
}

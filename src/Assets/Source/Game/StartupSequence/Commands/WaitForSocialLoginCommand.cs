/*
 * Holds the startup sequence until the social login promise settles, after recording whether it is
 * still pending.
 */
using BoardKings.Analytics.Events.Preloading;
using strange.extensions.promise.impl;


namespace BoardKings.Game.StartupSequence.Commands
{
	public class WaitForSocialLoginCommand : BaseStartupCommand
	{
		public WaitForSocialLoginCommand() :
			base() { }


		#region BaseCommand callback implementation

		protected override void InternalExecute (bool forceFail)
		{
			this.Retain ();
			this.ReportWaitToAnalytics ();

			if (forceFail)
				return;

			// Finally releases on both resolve and reject, so a failed social login does not stop
			// startup; a forced failure still returns before this.
			LoginContext.SocialLoginPromise
				.Finally( this.Release );
		}


		private void ReportWaitToAnalytics() {
			var waitEvent = new BKAnalyticsEventWaitingForSocialGamesLogin () {
				IsWaiting = this.LoginContext.SocialLoginPromise.State
					== BasePromise.PromiseState.Pending
			};
			this.ReportPreloadingAnalyticsEvent (waitEvent);
		}

		#endregion
	}
}

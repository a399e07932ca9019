/*
 * Startup step that holds the sequence until the friends' profile picture caching promise in
 * LoginContext settles. It reports to analytics whether it actually had to wait.
 */
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Logs;
using MideRel.Logs;
using strange.extensions.promise.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class WaitForFriendsPicturesCacheCommand : BaseStartupCommand
    {
        protected override void InternalExecute(bool forceFail)
        {
            Retain();
            ReportWaitingToAnalytics();
            
            // With forceFail set, the method returns after the report without attaching Release to
            // the promise.
            if(forceFail)
                return;

            // Finally runs Release on both resolve and reject, so a failed caching still continues
            // startup.
            LoginContext.FriendsProfilePictureCachingPromise.Finally(Release);
        }

        private void ReportWaitingToAnalytics()
        {
            var analyticsEvent = new BKAnalyticsEventWaitingForPictureCaching()
            {
                IsWaiting = LoginContext.FriendsProfilePictureCachingPromise.State == BasePromise.PromiseState.Pending
            };

            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }
    }
}

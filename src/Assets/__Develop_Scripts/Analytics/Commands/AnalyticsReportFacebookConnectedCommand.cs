/*
 * Sends a session analytics event marking a Facebook connect, without checking whether a session
 * is active.
 */
using BoardKings.Analytics.Events;
using strange.extensions.command.impl;

namespace BoardKings.Analytics.Commands
{
    public class AnalyticsReportFacebookConnectedCommand : Command
    {
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        public override void Execute()
        {
            var analyticsEvent = new BKAnalyticsEventConnectToFacebook( FacebookActionType.Connect );

            BKAnalyticsManager.SendSessionEvent( analyticsEvent );
        }
    }
}

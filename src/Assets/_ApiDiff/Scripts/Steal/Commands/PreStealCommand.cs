/*
 * Starts a steal by resetting the shared StealContext and giving it an ID. The ID is the session's
 * steal count so far when a session is active and 0 otherwise, and it is also sent as a
 * steal-start analytics event.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Steal.Context;
using strange.extensions.command.impl;

namespace BoardKings.Steal.Commands
{
    public class PreStealCommand : Command
    {
        private const int DEFAULT_STEAL_ID = 0;
        [Inject] public StealContext StealContext { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        public override void Execute()
        {
            // Reset comes first so it cannot undo the ID that is set afterwards.
            StealContext.Reset();
            ReportToAnalytics();
        }

        private void ReportToAnalytics()
        {
            StealContext.StealId = BKAnalyticsManager.IsInSession
                ? BKAnalyticsManager.SessionStatistics.StealCount
                : DEFAULT_STEAL_ID;

            var analyticsData = new BKAnalyticsEventStealStart(StealContext.StealId);
            BKAnalyticsManager.SendSessionEvent(analyticsData);
        }
    }
}

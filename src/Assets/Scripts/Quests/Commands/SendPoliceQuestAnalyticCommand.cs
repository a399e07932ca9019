/*
 * Sends one police quest analytics event built from the board's police car limit and the purchase
 * result and gem price carried by the injected parameters.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using strange.extensions.command.impl;

namespace BoardKings.Quests.Commands
{
    public class SendPoliceQuestAnalyticCommand : Command
    {
        [Inject]
        public IBoardModel BoardModel { get; set; }
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public PoliceQuestAnalyticParams PoliceQuestAnalyticParams { get; set; }

        public override void Execute()
        {
            // DidPurchaseSuccess is null when LandingQuestManager reports a bubble closed without
            // a completed purchase.
            var eventData = new BKAnalyticsEventPoliceQuest(BoardModel.GetMaxPoliceCarLimit(), PoliceQuestAnalyticParams.DidPurchaseSuccess, PoliceQuestAnalyticParams.PriceInGems);

            BKAnalyticsManager.SendSessionEvent(eventData);
        }
    }
}

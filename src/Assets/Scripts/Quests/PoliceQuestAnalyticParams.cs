/*
 * Payload of SendPoliceQuestAnalyticSignal: a nullable purchase outcome and a gem price.
 */
namespace BoardKings.Quests
{
    public class PoliceQuestAnalyticParams
    {
        public bool? DidPurchaseSuccess { get; set; }

        public int PriceInGems { get; set; }
    }
}

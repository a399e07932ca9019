/*
 * Builds the PiggyBank_Land event with the coins earned and a trigger string stored as given.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPiggyBankLand : BaseBKAnalyticsSessionEvent
    {
        public int TotalCoinsEarned;
        public string TriggeredBy;

        public BKAnalyticsEventPiggyBankLand(int coinsEarned, string triggeredBy) : base("PiggyBank_Land")
        {
            TotalCoinsEarned = coinsEarned;
            TriggeredBy = triggeredBy;
        }
    }
}

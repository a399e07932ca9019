namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPiggyBankLand : BaseBKAnalyticsSessionEvent
    {
        public int TotalCoinsEarned;
        public string TriggeredBy;

        public BKAnalyticsEventPiggyBankLand(int totalCoinsEarned, string triggeredBy) : base("PiggyBank_Land")
        {
            TotalCoinsEarned = totalCoinsEarned;
            TriggeredBy = triggeredBy;
        }
    }
}

/*
 * Builds the After_Purchase_Party_Start analytics event with the transaction and package ids and
 * the coins, gems and rolls added to the pool.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsPartyStartedEvent : BaseBKAnalyticsSessionEvent
    {
          
        public BKAnalyticsPartyStartedEvent(string transactionId, string jellyPackageId, long? coinsAddedToPool, int? gemsAddedToPool, int? rollsAddedToPool) : base("After_Purchase_Party_Start")
        {
            InfraTransactionID = transactionId;
            JellyPackageID = jellyPackageId;
            // Both 0 and null become null, because comparing null with 0 is false and null passes
            // through. For example, coins 1000, gems 0 and rolls null give TotalCoinsEarned 1000
            // with gems and rolls null.
            TotalCoinsEarned = coinsAddedToPool == 0 ? null : coinsAddedToPool;
            TotalGemsEarned = gemsAddedToPool == 0 ? null : gemsAddedToPool;
            TotalRollsEarned = rollsAddedToPool == 0 ? null : rollsAddedToPool;
        }
        
        public string InfraTransactionID { get; set; }
        public string JellyPackageID { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public long? TotalCoinsEarned { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public int? TotalGemsEarned { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public int? TotalRollsEarned { get; set; }
        
        
    }
}

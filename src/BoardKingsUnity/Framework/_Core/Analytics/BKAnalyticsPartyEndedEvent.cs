/*
 * Builds the After_Purchase_Party_End analytics event for a transaction id and package id. For
 * each of coins, gems and rolls it records both the number of claims and the total given. Given
 * coins are a long and the rest are ints, and every counter defaults to 0 so a serializer that
 * skips defaults can omit empty ones.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsPartyEndedEvent : BaseBKAnalyticsSessionEvent
    {
          
        public BKAnalyticsPartyEndedEvent(string transactionId, string jellyPackageId,int coinClaims, long totalCoinsGiven, int gemClaims, int totalGemsGiven, int rollClaims, int totalRollsGiven) : base("After_Purchase_Party_End")
        {
            InfraTransactionID = transactionId;
            JellyPackageID = jellyPackageId;
            TotalBunnyClaimsCoins = coinClaims;
            // Constructor arguments come in coin, gem, roll order, each claim count followed by
            // its total. The property declarations instead list all claim counts before the
            // totals.
            TotalBunnyGivenCoins = totalCoinsGiven;
            TotalBunnyClaimsGems = gemClaims;
            TotalBunnyGivenGems = totalGemsGiven;
            TotalBunnyClaimsRolls = rollClaims;
            TotalBunnyGivenRolls = totalRollsGiven;
        }
        
        public string InfraTransactionID { get; set; }
        public string JellyPackageID { get; set; }
        [System.ComponentModel.DefaultValue(0)]
        public int TotalBunnyClaimsCoins { get; set; }
        [System.ComponentModel.DefaultValue(0)]
        public int TotalBunnyClaimsGems { get; set; }
        [System.ComponentModel.DefaultValue(0)]
        public int TotalBunnyClaimsRolls { get; set; }
        [System.ComponentModel.DefaultValue(0)]
        public long TotalBunnyGivenCoins { get; set; }
        [System.ComponentModel.DefaultValue(0)]
        public int TotalBunnyGivenGems { get; set; }
        [System.ComponentModel.DefaultValue(0)]
        public int TotalBunnyGivenRolls { get; set; }   
        
    }
}

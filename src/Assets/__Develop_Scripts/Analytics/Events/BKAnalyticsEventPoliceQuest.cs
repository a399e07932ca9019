/*
 * Builds the Police_Quest event with the police cap, the gem price and an optional purchase
 * outcome.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPoliceQuest : BaseBKAnalyticsSessionEvent
    {
        private const string PURCHASED_SUCCEEDED_STRING = "purchasedSucceeded";
        private const string PURCHASED_FAILED_STRING = "purchasedFailed";

        public int PoliceCap { get; private set; }

        [DefaultValue(null)]
        public string ActionType { get; private set; }

        public int PriceGems { get; private set; }

        /// <summary>
        /// The nullable flag has three outcomes: null leaves ActionType null, true sends
        /// purchasedSucceeded and false sends purchasedFailed.
        /// </summary>
        public BKAnalyticsEventPoliceQuest(int policeCap, bool? purchasedSucceeded, int priceGems) : base("Police_Quest")
        {
            PoliceCap = policeCap;
            ActionType = null;
            if (purchasedSucceeded != null)
            {
                ActionType = (bool)purchasedSucceeded ? PURCHASED_SUCCEEDED_STRING : PURCHASED_FAILED_STRING;
            }
            PriceGems = priceGems;
        }
    }
}

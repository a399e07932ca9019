/*
 * String keys that name the coin, gem and roll resources in analytics data.
 */
namespace BoardKings.Analytics
{
    public class BKAnalyticsConstants
    {
        public const string ANALYTICS_COINS_RESOURCE_KEY = "Coins";
        public const string ANALYTICS_GEMS_RESOURCE_KEY = "Gems";
        public const string ANALYTICS_ROLLS_RESOURCE_KEY = "Rolls";
    }
}

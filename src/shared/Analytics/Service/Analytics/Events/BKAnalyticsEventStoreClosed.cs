/*
 * Store_Close analytics event summarising a shop visit from the open source and a
 * ShoppingStatisticsData snapshot. Gems spent come from the resources spent. Rolls, coins and gems
 * bought come from the granted resources, with energy reported as rolls and keys as coins, and the
 * count of items purchased is copied directly.
 */
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using Newtonsoft.Json;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventStoreClosed : BaseBKAnalyticsSessionEvent
    {
        #region Properties

        public string TriggeredBy { get; private set; }
        [DefaultValue(0)]
        public long PriceGems { get; private set; }
        [DefaultValue(0)]
        public int TotalItemsBought { get; private set; }
        [DefaultValue(0)]
        public int TotalRollsBought { get; private set; }
        [DefaultValue(0)]
        public long TotalCoinsBought { get; private set; }
        [DefaultValue(0)]
        public int TotalGemsBought { get; private set; }
        [DefaultValue(null)]
        public string TriggeredByData { get; private set; }
        #endregion

        #region Constructor

        /// <summary>
        /// shoppingStatisticsData is read without a null check, so callers must pass a populated
        /// instance; triggeredByData may be null.
        /// </summary>
        public BKAnalyticsEventStoreClosed(OpenShopSourceType openShopSource, ShoppingStatisticsData shoppingStatisticsData, string triggeredByData) : base("Store_Close")
        {
            this.TriggeredBy = openShopSource.ToString();
            this.PriceGems = shoppingStatisticsData.ResourcesSpent.PremiumCurrency;
            this.TotalItemsBought = shoppingStatisticsData.ItemsPurchased;
            this.TotalRollsBought = shoppingStatisticsData.GrantedResources.Energy;
            this.TotalCoinsBought = shoppingStatisticsData.GrantedResources.Keys;
            this.TotalGemsBought = shoppingStatisticsData.GrantedResources.PremiumCurrency;
            this.TriggeredByData = triggeredByData;
        }
        #endregion
    }
}

/*
 * Store_Acquire analytics event for one store purchase. The constructor stores the item id, size,
 * gem price, amount and source name, plus an analytics name for the item type, and keeps the raw
 * item type privately. The Facebook and AppsFlyer overrides share one builder. For keys and energy
 * purchases with a positive amount, it returns a small dictionary with a purchase-specific event
 * name; in every other case it returns null.
 */
using BoardKings.Economy;
using BoardKings.GUI.Shop;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventStoreAcquire : BaseBKAnalyticsSessionEvent
    {
        #region Const Fields

        private const string COINS_PURCHASED_EVENT_NAME = "CoinsBought";
        private const string ROLLS_DICE_PURCHASED_EVENT_NAME = "RollsDiceBought";
        #endregion

        #region Properties

        public string ItemId { get; set; }
        public string ItemType { get; set; }
        public int ItemSize { get; set; }
        [DefaultValue(0)]
        public int PriceGems { get; set; }
        public string TriggeredBy { get; set; }
        public int ItemAmount { get; set; }
        /// <summary>
        /// The raw item type is kept only to pick the event name for the Facebook and AppsFlyer
        /// payloads; the public ItemType holds the translated string.
        /// </summary>
        private PurchaseItemType _itemType { get; set; }
        #endregion

        #region Constructor

        public BKAnalyticsEventStoreAcquire(string itemId, int itemSize, PurchaseItemType itemType, PurchaseItemSourceType triggeredBy, int priceGems, int itemAmount) : base("Store_Acquire")
        {
            this.ItemId = itemId;
            this.ItemSize = itemSize;
            this.ItemType = AnalyticsUtils.TranslatePurchaseItemTypeToAnalytics(itemType);
            this._itemType = itemType;
            this.PriceGems = priceGems;
            this.TriggeredBy = triggeredBy.ToString();
            this.ItemAmount = itemAmount;
        }
        #endregion

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            return this.NonMixPanelDictionaryRepresentation();
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            return this.NonMixPanelDictionaryRepresentation();
        }

        private Dictionary<string, object> NonMixPanelDictionaryRepresentation()
        {
            // Only Keys and Energy map to an event; every other item type falls through to null.
            switch (this._itemType)
            {
                case PurchaseItemType.Keys:
                    return this.AddSpecificItemEvent(COINS_PURCHASED_EVENT_NAME);

                case PurchaseItemType.Energy:
                    return this.AddSpecificItemEvent(ROLLS_DICE_PURCHASED_EVENT_NAME);
            }
            return null;
        }

        private Dictionary<string, object> AddSpecificItemEvent(string eventName)
        {
            // A zero or negative amount yields null instead of a dictionary.
            if (this.ItemAmount <= 0)
            {
                return null;
            }

            Dictionary<string, object> result = new Dictionary<string, object>();
            result[EVENT_NAME_ATTRIBUTE] = eventName;
            // The amount is sent as a string and the gem price as a float under Value. For
            // example, 3 items for 50 gems gives ItemAmount "3" and Value 50.0.
            result["ItemAmount"] = this.ItemAmount.ToString();
            result["Value"] = (float)this.PriceGems;
            return result;
        }
    }
}

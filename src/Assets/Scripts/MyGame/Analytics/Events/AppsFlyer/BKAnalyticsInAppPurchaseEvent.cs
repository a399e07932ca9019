/*
 * Builds the analytics record for one in-app purchase step. The constructor copies the purchase
 * details into read-only properties and stores the enum arguments by name, so the JSON behind the
 * MixPanel and Google Cloud dictionaries carries text. It also keeps the action enum itself, so
 * the Facebook and AppsFlyer representations can send a revenue record for approved purchases only
 * and return null for every other action.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BoardKings.Analytics.Events;
using BoardKings.Billing.Analytics;
using BoardKings.GUI.Shop.Communication.Signals;
using UnityEngine.Purchasing;

namespace Analytics.Events
{
    public class BKAnalyticsInAppPurchaseEvent : BaseBKAnalyticsSessionEvent
    {
        private const string FB_ANALYTICS_EVENT_NAME = "Sale";
        private const string EVENT_VALUE_ATTRIBUTE = "Value";

        private const string APPSFLYER_CURRENCY_VALUE = "USD";
        private const string APPSFLYER_KEY_CURRENCY = "af_currency";
        private const string APPSFLYER_KEY_AMOUNT = "af_quantity";
        private const string APPSFLYER_KEY_REVENUE = "af_revenue";

        /// <summary>
        /// Kept beside the string ActionType because the Approve checks below compare against the
        /// enum, not against its name.
        /// </summary>
        private readonly InAppEventActionType _actionType;

        public BKAnalyticsInAppPurchaseEvent(int saleAmount, string triggerData, string infraTransactionID, string vendorPackageID, string inAppData, InAppEventSrcSceneType srcScene, int itemAmount, InAppEventActionType actionType, int itemPrice, string welneTec, OpenShopSourceType triggeredBy, string itemType, string sale, string vendorTransactionID) : base("InApp_Purchase")
        {
            SaleAmount = saleAmount;
            TriggerData = triggerData;
            InfraTransactionID = infraTransactionID;
            VendorPackageID = vendorPackageID;
            InAppData = inAppData;
            SrcScene = srcScene.ToString();
            ItemAmount = itemAmount;
            _actionType = actionType;
            ActionType = actionType.ToString();
            ItemPrice = itemPrice;
            WelneTec = welneTec;
            TriggeredBy = triggeredBy.ToString();
            ItemType = itemType;
            Sale = sale;
            VendorTransactionID = vendorTransactionID;
        }

        public string ActionType { get; private set; }
        public string InfraTransactionID { get; private set; }
        public string VendorTransactionID { get; private set; }
        public int ItemAmount { get; private set; }
        public string WelneTec { get; private set; }
        public string VendorPackageID { get; private set; }
        public int ItemPrice { get; private set; }
        public string SrcScene { get; private set; }
        public string ItemType { get; private set; }
        public string TriggeredBy { get; private set; }
        /// <summary>
        /// These four are left out of the JSON when they equal the given default, so an event with
        /// no trigger data or sale carries no such keys.
        /// </summary>
        [DefaultValue(null)]
        public string TriggerData { get; private set; }
        [DefaultValue(null)]
        public string Sale { get; private set; }
        [DefaultValue(0)]
        public int SaleAmount { get; private set; }
        [DefaultValue(null)]
        public string InAppData { get; private set; }

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            // Any action other than Approve yields null, so only approved purchases give a
            // Facebook entry; its value is ItemPrice alone, not ItemPrice times ItemAmount.
            if (_actionType != InAppEventActionType.Approve)
                return null;

            return new Dictionary<string, object>
            {
                { EVENT_NAME_ATTRIBUTE, FB_ANALYTICS_EVENT_NAME },
                { EVENT_VALUE_ATTRIBUTE, ItemPrice }
            };
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            if (_actionType != InAppEventActionType.Approve)
                return null;

            // EVENT_NAME_ATTRIBUTE is the same "EventName" key that BKAppsFlyerAnalyticsSender
            // removes and uses as the event name. Example: ItemPrice 5 and ItemAmount 3 give
            // EventName "Sale", af_currency "USD", af_revenue 5, af_quantity 3; the currency is
            // always the constant USD.
            Dictionary<string, object> eventValues = new Dictionary<string, object>();
            eventValues[EVENT_NAME_ATTRIBUTE] = FB_ANALYTICS_EVENT_NAME;
            eventValues[APPSFLYER_KEY_CURRENCY] = APPSFLYER_CURRENCY_VALUE;
            eventValues[APPSFLYER_KEY_REVENUE] = ItemPrice;
            eventValues[APPSFLYER_KEY_AMOUNT] = ItemAmount;
            return eventValues;
        }
    }
}

/*
 * The trigger from SetPurchaseEventTrigger is held until the next OnRequestItemPurchase. That call
 * sends it inside an open-action in-app purchase event and then resets it to None, so each trigger
 * is reported at most once.
 */
using Analytics.Events;
using BoardKings.Analytics;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Shop;

namespace BoardKings.Billing.Analytics
{
    // Reports the start of an in-app purchase, with what set it off (the last trigger the UI named).
    public class BillingAnalyticsReporter : IBillingAnalyticsReporter
    {
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        private PurchaseTriggerType _purchaseTrigger = PurchaseTriggerType.None;

        public void SetPurchaseEventTrigger(PurchaseTriggerType purchaseTrigger)
        {
            _purchaseTrigger = purchaseTrigger;
        }

        public void OnRequestItemPurchase(ItemsBundle bundle, PurchaseItemSourceType sourceType)
        {
            // The pre-sale package id is sent only for bundles on sale; the null arguments are
            // fields this event leaves empty. Amount and item type come from the bundle's first
            // item only.
            var analyticsEvent = new BKAnalyticsInAppPurchaseEvent(bundle.DisplayBonusAmount, _purchaseTrigger.ToString(), null,
                bundle.VendorPackageID, sourceType.ToString(), InAppEventSrcSceneType.Board, bundle.FirstItem.Amount,
                InAppEventActionType.Open, bundle.Price, null, OpenShopSourceType.None, bundle.FirstItem.ItemType.ToString(),
                bundle.IsOnSale ? bundle.PreSaleVendorPackageID : null, null);
            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
            _purchaseTrigger = PurchaseTriggerType.None;
        }
    }
}

/*
 * Declares a billing analytics reporter, which is told of each purchase request with its bundle
 * and source and of the purchase trigger, plus enums for in-app event scenes and actions.
 */
using BoardKings.GUI.Shop;
using BoardKings.Shop;

namespace BoardKings.Billing.Analytics
{
    public interface IBillingAnalyticsReporter
    {
        void OnRequestItemPurchase(ItemsBundle bundle, PurchaseItemSourceType sourceType);

        void SetPurchaseEventTrigger(BoardKings.GUI.Shop.Communication.Signals.PurchaseTriggerType purchaseTrigger);
    }

    public enum InAppEventSrcSceneType
    {
        Travel,
        Jail,
        Board,
    }

    public enum InAppEventActionType
    {
        Open,
        Approve,
        Cancel,
        Fail,
        Invalid,
    }
}

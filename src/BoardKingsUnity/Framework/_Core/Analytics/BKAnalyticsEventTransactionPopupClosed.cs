/*
 * Builds the Transaction_Popup_Closed analytics event on the popup event base, which receives the
 * popup type and event name. This class adds the action taken as the PopupActionType member name,
 * the item price and amount, and the package id.
 */
using BoardKings.GUI.Popup;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTransactionPopupClosed : BaseBKAnalyticsPopupEvent
    {
        public BKAnalyticsEventTransactionPopupClosed(PopupType popupType, PopupActionType actionType, float itemPrice, int itemAmount, string jellyPackageId) :
            base(popupType, "Transaction_Popup_Closed")
        {
            PopupActionTaken = actionType.ToString();
            ItemPrice = itemPrice;
            ItemAmount = itemAmount;
            JellyPackageID = jellyPackageId;
        }

        public string PopupActionTaken { get; private set; }
        public float ItemPrice { get; private set; }
        public int ItemAmount { get; private set; }
        public string JellyPackageID { get; private set; }
    }
}

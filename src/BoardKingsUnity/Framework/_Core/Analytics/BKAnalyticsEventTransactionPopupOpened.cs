/*
 * Defines the Transaction_Popup_Opened event, which passes only the popup type and event name to
 * the popup event base.
 */
using BoardKings.GUI.Popup;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTransactionPopupOpened : BaseBKAnalyticsPopupEvent
    {
        public BKAnalyticsEventTransactionPopupOpened(PopupType popupType) :
            base(popupType, "Transaction_Popup_Opened")
        {

        }
    }
}

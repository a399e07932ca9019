/*
 * Builds the Popup_Closed event from the popup type and the action taken, both sent as enum names.
 */
using System.ComponentModel;
using BoardKings.GUI.Popup;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPopupClosed : BaseBKAnalyticsSessionEvent
    {
        public string PopupType { get; private set; }

        public string PopupActionTaken { get; private set; }

        /// <summary>
        /// Not set by the constructor; it stays null unless a caller assigns it afterwards.
        /// </summary>
        [DefaultValue(null)]
        public string TriggeredBy { get; set; }

        public BKAnalyticsEventPopupClosed(PopupType popupType, PopupActionType actionType) : base("Popup_Closed")
        {
            PopupType = popupType.ToString();
            PopupActionTaken = actionType.ToString();
        }
    }
}

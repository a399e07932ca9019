/*
 * Base for popup analytics events that stores the popup type name from the constructor.
 * TriggeredBy stays null unless a caller sets it after construction.
 */
using System.ComponentModel;
using BoardKings.GUI.Popup;

namespace BoardKings.Analytics.Events
{
    public class BaseBKAnalyticsPopupEvent : BaseBKAnalyticsSessionEvent
    {
        public BaseBKAnalyticsPopupEvent(PopupType popupType, string eventName)
            : base(eventName)
        {
            PopupType = popupType.ToString();
        }

        public string PopupType { get; private set; }

        [DefaultValue(null)]
        public string TriggeredBy { get; set; }
    }
}

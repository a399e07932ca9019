/*
 * Sends analytics for popups whose mediators derive from it. When the view is shown, an opened
 * event is built and sent. Subclasses call ReportClosed themselves when a button ends the popup.
 * Both events carry the popup type and the view's TriggerName. Each is sent as a session event
 * while the analytics manager is in a session, and as an anonymous event otherwise.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public abstract class BaseReportingPopupMediator : BasePopupMediator
    {
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        /// <summary>
        /// The base handler runs first, then the report, so each time the view's OnShow fires it
        /// yields one opened event.
        /// </summary>
        protected override void OnPopupShown(PopupView source)
        {
            base.OnPopupShown(source);
            ReportOpened();
        }

        protected virtual BaseBKAnalyticsSessionEvent GeneratePopupAnalyticsOpenEvent()
        {
            return new BKAnalyticsEventPopupOpened(PopupType)
            {
                TriggeredBy = MediatedBasePopupView.TriggerName
            };
        }

        protected virtual BaseBKAnalyticsSessionEvent GeneratePopupAnalyticsCloseEvent(PopupActionType popupActionType)
        {
            return new BKAnalyticsEventPopupClosed(PopupType, popupActionType)
            {
                TriggeredBy = MediatedBasePopupView.TriggerName
            };
        }

        protected void ReportOpened()
        {
            BaseBKAnalyticsSessionEvent analyticsEvent = GeneratePopupAnalyticsOpenEvent();
            SafeReportAnalytics(analyticsEvent);
        }

        /// <summary>
        /// Without an argument, the close is recorded as a UI_Element action.
        /// </summary>
        protected void ReportClosed(PopupActionType popupActionType = PopupActionType.UI_Element)
        {
            BaseBKAnalyticsSessionEvent analyticsEvent = GeneratePopupAnalyticsCloseEvent(popupActionType);
            SafeReportAnalytics(analyticsEvent);
        }

        private void SafeReportAnalytics(BaseBKAnalyticsSessionEvent analyticsEvent)
        {
            if (BKAnalyticsManager.IsInSession)
            {
                BKAnalyticsManager.SendSessionEvent(analyticsEvent);
            }
            else
            {
                BKAnalyticsManager.SendAnonymousEvent(analyticsEvent);
            }
        }
    }
}

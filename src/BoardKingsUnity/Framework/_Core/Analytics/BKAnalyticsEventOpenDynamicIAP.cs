/*
 * Builds the DynamicIAP_Popup_Opened analytics event. It records the promotion popup id, the
 * PromotionTriggerByType trigger as its member name, and the promotion data passed through
 * unchanged as TriggeredByData.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventOpenDynamicIAP : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventOpenDynamicIAP(string promoPopupID, PromotionTriggerByType triggeredBy, string promoData) : base("DynamicIAP_Popup_Opened")
        {
            PromoPopupID = promoPopupID;
            TriggeredBy = triggeredBy.ToString();
            TriggeredByData = promoData;
        }

        public string PromoPopupID { get; private set; }
        public string TriggeredBy { get; private set; }
        public string TriggeredByData { get; private set; }

    }
}

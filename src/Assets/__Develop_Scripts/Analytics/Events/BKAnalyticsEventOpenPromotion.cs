/*
 * Builds the Promo_Popup_Opened event; unlike the close event it has no action type, and the
 * trigger is sent by its enum name.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventOpenPromotion : BaseBKAnalyticsSessionEvent
    {
        public string PromoPopupID { get; private set; }

        public string TriggeredBy { get; private set; }

        public string TriggeredByData { get; private set; }

        public BKAnalyticsEventOpenPromotion(string promoPopupID, PromotionTriggerByType triggeredBy,
                string promoData)
            : base("Promo_Popup_Opened")
        {
            PromoPopupID = promoPopupID;
            TriggeredBy = triggeredBy.ToString();
            TriggeredByData = promoData;
        }
    }
}

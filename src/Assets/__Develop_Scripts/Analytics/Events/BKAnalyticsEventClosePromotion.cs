/*
 * Builds the Promo_Popup_Closed event with the popup id, the trigger and its extra data.
 */
using System.ComponentModel;
using BoardKings.LoginSettings;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventClosePromotion : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(null)]
        public string ActionType { get; private set; }

        public string PromoPopupID { get; private set; }

        public string TriggeredBy { get; private set; }

        [DefaultValue(null)]
        public string TriggeredByData { get; private set; }


        /// <summary>
        /// A missing action type leaves ActionType null, matching its DefaultValue(null); a present
        /// one is sent by its enum name.
        /// </summary>
        public BKAnalyticsEventClosePromotion(PromotionalPopupActionType? actionType, string promoPopupID,
            PromotionTriggerByType triggeredBy, string promoData)
            : base("Promo_Popup_Closed")
        {
            ActionType = null;
            if (actionType.HasValue)
            {
                ActionType = actionType.Value.ToString();
            }
            PromoPopupID = promoPopupID;
            TriggeredBy = triggeredBy.ToString();
            TriggeredByData = promoData;
        }
    }
}

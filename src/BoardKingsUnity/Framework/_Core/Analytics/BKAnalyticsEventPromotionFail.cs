/*
 * Builds the Promo_Popup_Failed analytics event from a promotion id, trigger and failure reason
 * enums stored as their member names, and an optional free-text description.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPromotionFail : BaseBKAnalyticsSessionEvent
    {

        public BKAnalyticsEventPromotionFail(string promotionId, PromotionTriggerByType trigger , PromotionFailReasonType failReasonType, string failReasonDescription)
            : base("Promo_Popup_Failed")
        {
            PromoPopupID = promotionId;
            TriggeredBy = trigger.ToString();
            FailReason = failReasonType.ToString();
            FailReasonDescription = failReasonDescription;
        }

        public string PromoPopupID
        {
            get; private set;
        }

        public string TriggeredBy
        {
            get; private set;
        }

        public string FailReason
        {
            get; private set;

        }

        /// <summary>
        /// Only the description has a null default, so it can be omitted when none is given. The
        /// id, trigger and reason are all assigned by the constructor.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public string FailReasonDescription { get; private set; }

    }
}

/*
 * Builds the User_Rating analytics event from an optional rating and the PopupRateUsActionType,
 * which is stored as its member name.
 */
using BoardKings.GUI.Popup;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventRateUs : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventRateUs(int? ratingValue, PopupRateUsActionType popupRateUsActionType) : base("User_Rating")
        {
            // RatingValue stays null when no rating is passed, and its null default lets it be
            // omitted.
            RatingValue = ratingValue;
            ActionType = popupRateUsActionType.ToString();

        }
        
        [System.ComponentModel.DefaultValue(null)]
        public int? RatingValue { get; set; }
        
        [System.ComponentModel.DefaultValue(null)]
        public string ActionType { get; set; }
    }
}

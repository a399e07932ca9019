/*
 * Session event named after the confirm popup's analytics name, with a publicly settable Confirmed
 * flag for the player's choice.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventConfirm : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventConfirm(string confirmPopupAnalyticsName, bool confirmed)
            : base(confirmPopupAnalyticsName)
        {
            Confirmed = confirmed;
        }

        public bool Confirmed { get; set; }
    }
}

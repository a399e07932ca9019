/*
 * Error event with a message and numeric id; AnalyticsReportErrorCommand checks ErrorId against
 * the configured exclusion list.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventError : BaseBKAnalyticsSessionEvent
    {
        public string Description { get; private set; }
        public int ErrorId { get; private set; }

        public BKAnalyticsEventError(string errorMessage, int errorId) : base("Event_Error")
        {
            Description = errorMessage;
            ErrorId = errorId;
        }
    }
}

/*
 * Session event "Landmark_Screen_Open" whose TriggeredBy holds the trigger enum value's name as
 * text and can only be set by the constructor.
 */
namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkScreenOpen : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLandmarkScreenOpen(BKAnalyticsLandmarkScreenOpenTriggerType triggeredBy)
            :base("Landmark_Screen_Open")
        {
            TriggeredBy = triggeredBy.ToString();
        }

        public string TriggeredBy { get; private set; }
    }
}

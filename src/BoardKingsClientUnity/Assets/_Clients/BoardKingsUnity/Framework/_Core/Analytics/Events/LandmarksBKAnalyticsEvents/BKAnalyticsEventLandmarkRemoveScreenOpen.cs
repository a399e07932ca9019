/*
 * Defines the Landmark_Remove_Screen_Open event, which has no fields of its own and only passes
 * its name to the base session event.
 */
namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkRemoveScreenOpen : BaseBKAnalyticsSessionEvent
    {
    
        public BKAnalyticsEventLandmarkRemoveScreenOpen() : base("Landmark_Remove_Screen_Open") 
        {
        }

        
    }
}

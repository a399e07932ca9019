/*
 * Defines the First_Landmark_Bought event, which takes no data and only passes its name to
 * BaseBKNonMixPanelEvent.
 */
namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventFirstLandmarkBought : BaseBKNonMixPanelEvent
    {
        
        public BKAnalyticsEventFirstLandmarkBought() : base("First_Landmark_Bought")
        {
        }
    }
}

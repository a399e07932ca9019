using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Building;

namespace BoardKings.Landmarks.Data
{
    public class LandmarkBarTriggerData
    {
        public LandmarkBarTriggerData()
        {

        }

        /*
         * 
         * Gets or sets what triggered the landmark screen to open.
         * 
         **/
        public BKAnalyticsLandmarkScreenOpenTriggerType? TriggerBy
        {
            get;
            set;
        }

        /*
         * 
         * Gets or sets the building tile data.
         * 
         **/
        public BuildingTileData BuildingTileData
        {
            get;
            set;
        }
        
        /*
         * 
         * Gets or sets whether place animation should be preformed immediately if there's
         * an active trigger.
         * 
         **/
        public bool ImmediateAnimation
        {
            get;
            set;
        }
    }
}

/*
 * Builds the Landmark_Police_Generated analytics event. It holds only a read-only path tile id set
 * by the constructor, and the event name sent differs from the class name.
 */
namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkPoliceDeployed : BaseBKAnalyticsSessionEvent
    {

        #region Constructor

        public BKAnalyticsEventLandmarkPoliceDeployed(int pathTileId) : base("Landmark_Police_Generated")
        {
            PathTileId = pathTileId;
        }

        #endregion

        
        public int PathTileId { get; private set; }

        
    }
}

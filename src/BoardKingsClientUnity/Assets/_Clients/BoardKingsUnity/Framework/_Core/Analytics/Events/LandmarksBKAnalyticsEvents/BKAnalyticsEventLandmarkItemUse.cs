/*
 * Builds the Landmark_Item_Use analytics event for a landmark. It records the class, the bonus
 * type as its enum member name, the tile count, and the path tile and building ids. It carries the
 * same location fields as the remove event but no price or trigger.
 */
using BoardKings.Landmarks.Data;
using BoardKings.Utils;

namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkItemUse: BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLandmarkItemUse(string landmarkClass, LandmarkBonusType bonusType, int landmarkTiles, int pathTileId, int buildingId) : base("Landmark_Item_Use")
        {
            
            LandmarkClass = landmarkClass;
            BonusType = bonusType.ToString();
            LandmarkTiles = landmarkTiles;
            PathTileId = pathTileId;
            BuildingId = buildingId;
           
        }
              
        public string LandmarkClass { get; set; }
        public string BonusType { get; private set; }
        public int LandmarkTiles { get; set; }
        public int PathTileId { get; set; }
        public int BuildingId { get; set; }
    }
}

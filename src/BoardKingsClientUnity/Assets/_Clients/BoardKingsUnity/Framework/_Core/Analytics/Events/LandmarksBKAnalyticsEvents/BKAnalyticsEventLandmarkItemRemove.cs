/*
 * Builds the Landmark_Item_Remove analytics event, recording the landmark class, its location as
 * path tile and building ids, its tile count, its gem price and what triggered the removal. The
 * bonus type and trigger enums are stored as their member names, so renaming an enum member
 * changes the value sent.
 */
using BoardKings.Landmarks.Data;

namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkItemRemove : BaseBKAnalyticsSessionEvent
    {
        #region Constructor

        public BKAnalyticsEventLandmarkItemRemove(string landmarkClass, LandmarkBonusType bonusType, BKAnalyticsLandmarkRemoveTriggerType triggeredBy, int landmarkTiles, int pathTileId, int buildingId,int priceGems) : base("Landmark_Item_Remove")
        {
            LandmarkClass = landmarkClass;
            BonusType = bonusType.ToString();
            TriggeredBy = triggeredBy.ToString();
            LandmarkTiles = landmarkTiles;
            PathTileId = pathTileId;
            BuildingId = buildingId;
            PriceGems = priceGems;
        }

        #endregion
        
        public string LandmarkClass { get; set; }
        public string BonusType { get; private set; }
        public string TriggeredBy { get; private set; }
        public int LandmarkTiles { get; set; }
        public int PathTileId { get; set; }
        public int BuildingId { get; set; }
        public int PriceGems { get; set; }
    }
}

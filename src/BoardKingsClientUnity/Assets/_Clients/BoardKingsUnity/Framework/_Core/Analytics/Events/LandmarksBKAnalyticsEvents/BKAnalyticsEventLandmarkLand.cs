/*
 * Builds the Landmark_Land analytics event, recording a landmark's class, bonus type, path tile
 * and building ids, and the coins, rolls and gems earned.
 */
using BoardKings.Landmarks.Data;

namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkLand : BaseBKAnalyticsSessionEvent
    {
        #region Constructor

        public BKAnalyticsEventLandmarkLand(string landmarkClass, LandmarkBonusType bonusType, int pathTileId, int buildingId, long totalCoinsEarned, int totalRollsEarned, int totalGemsEarned) : base("Landmark_Land")
        {
            LandmarkClass = landmarkClass;
            BonusType = bonusType.ToString();
            PathTileId = pathTileId;
            BuildingId= buildingId;
            // A zero reward becomes null, so each currency is reported only when it is nonzero.
            // For example, coins 500, rolls 0 and gems 0 give TotalCoinsEarned 500 and null for
            // the other two.
            TotalCoinsEarned = totalCoinsEarned == 0 ? null : (long?) totalCoinsEarned;
            TotalRollsEarned = totalRollsEarned == 0 ? null : (int?) totalRollsEarned; 
            TotalGemsEarned = totalGemsEarned == 0 ? null : (int?) totalGemsEarned;
        }

        #endregion
        public string LandmarkClass { get; set; }
        public string BonusType { get; private set; }
        public int PathTileId { get; set; }
        public int BuildingId{ get; set; }

        /// <summary>
        /// The null default pairs with the zero-to-null mapping in the constructor, so a serializer
        /// set to ignore defaults can drop currencies that were not earned.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public long? TotalCoinsEarned { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public int? TotalRollsEarned { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public int? TotalGemsEarned { get; set; }
    }
}

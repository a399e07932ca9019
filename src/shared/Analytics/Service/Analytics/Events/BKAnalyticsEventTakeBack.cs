/*
 * Take_Back analytics event for reclaiming a building. It records the level, the building type
 * name, the tile and building ids as bytes, the previous occupier's player id and the travel type
 * name. The constructor copies each argument and converts the two enums to strings.
 */
using BoardKings.Building;
using BoardKings.Mingleboard.Data;
using Newtonsoft.Json;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTakeBack : BaseBKAnalyticsSessionEvent
    {
        #region Fields

        public int BuildingLevel;
        public string BuildingType;
        public byte BuildingTileId;
        public byte BuildingId;
        /// <summary>
        /// This is null when no previous occupier id is passed.
        /// </summary>
        [DefaultValue(null)]
        public string RemoteUserId;
        public string RemoteUserType;
        #endregion

        #region Constructor

        public BKAnalyticsEventTakeBack(int buildingLevel, byte tileId, byte buildingId, BuildingType buildingType, string previousOccupierPlayerId, TravelType travelType) : 
            base("Take_Back")
        {
            this.BuildingLevel = buildingLevel;
            this.BuildingType = buildingType.ToString();
            this.BuildingTileId = tileId;
            this.BuildingId = buildingId;
            this.RemoteUserId = previousOccupierPlayerId;
            this.RemoteUserType = travelType.ToString();
        }
        #endregion
    }
}

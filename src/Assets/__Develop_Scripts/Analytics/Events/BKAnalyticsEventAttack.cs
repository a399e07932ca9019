/*
 * Attack event payload whose public fields the caller fills after construction.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventAttack : BaseBKAnalyticsSessionEvent
    {
        public int TravelId;

        public int AttackId;

        public string Result;

        public int RemoteBuildingLevel;

        public int RemoteBuildingTileId;

        public int RemoteBoardLevel;

        public string RemoteBuildingType;

        public int RemoteBuildingId;

        /// <summary>
        /// DefaultValue(0) marks zero as the default that Json.NET can omit when its settings
        /// ignore default values.
        /// </summary>
        [DefaultValue(0)]
        public long TotalCoinsEarned;

        [DefaultValue(0)]
        public long TotalCashEarned;

        [DefaultValue(0)]
        public int TotalGemsEarned;

        public string RemoteUserId;

        public BKAnalyticsEventAttack() : base("Attack")
        {
        }
    }
}

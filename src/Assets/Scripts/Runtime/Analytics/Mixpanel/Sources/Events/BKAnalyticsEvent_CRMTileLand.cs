/*
 * Session analytics event named CRMTileLand that stores the enum name of the given CRM tile type
 * as a string field.
 */
using BoardKings.Analytics.Events;
using BoardKings.Building;

namespace Assets.Scripts.Analytics.Events
{
    public class BKAnalyticsEventCRMTileLand : BaseBKAnalyticsSessionEvent
    {
        public string TileType;

        public BKAnalyticsEventCRMTileLand(CrmTileType tileType)
            : base("CRMTileLand")
        {
            TileType = tileType.ToString();
        }
    }
}

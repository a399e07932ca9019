/*
 * Session event named Jailed that records the travel ID, the path tile ID, whether travel
 * continued, the gem price and the police type. Each field declares its zero, false or null
 * default through a DefaultValue attribute.
 */
using System.ComponentModel;
using BoardKings.Police;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventJailed : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(0)]
        public int TravelId;

        [DefaultValue(0)]
        public int PathTileId;

        [DefaultValue(false)]
        public bool ContinuedTravel;

        [DefaultValue(0)]
        public int PriceGems;

        [DefaultValue(null)]
        public string PoliceType;

        public BKAnalyticsEventJailed(int travelId, int pathTileId, bool continuedTravel, int priceGems, CopType copType)
            : base("Jailed")
        {
            TravelId = travelId;
            PathTileId = pathTileId;
            ContinuedTravel = continuedTravel;
            PriceGems = priceGems;
            // PoliceType is filled only for a landmark cop. Every other cop type leaves it null,
            // which is its declared default.
            PoliceType = copType == CopType.LandmarkCop ? copType.ToString() : null;
        }
    }
}

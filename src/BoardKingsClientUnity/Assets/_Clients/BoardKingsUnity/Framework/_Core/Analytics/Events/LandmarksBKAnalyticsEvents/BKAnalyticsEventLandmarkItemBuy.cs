/*
 * Builds the Landmark_Item_Buy analytics event for a landmark purchase. It records the landmark
 * class, the bonus type as its enum member name, the tile count, the gem price and an optional
 * pre-sale price.
 */
using BoardKings.Landmarks.Data;

namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkItemBuy : BaseBKAnalyticsSessionEvent
    {
        #region Constructor

        public BKAnalyticsEventLandmarkItemBuy(string landmarkClass, LandmarkBonusType bonusType, int landmarkTiles, int priceGems, int? priceBeforeSale) : base("Landmark_Item_Buy")
        {
            LandmarkClass = landmarkClass;
            BonusType = bonusType.ToString();
            LandmarkTiles = landmarkTiles;
            PriceGems = priceGems;
            OriginalPriceGems = priceBeforeSale;
        }

        #endregion
        
        public string LandmarkClass { get; set; }
        public string BonusType { get; private set; }
        public int LandmarkTiles { get; set; }
        public int PriceGems { get; set; }
        /// <summary>
        /// OriginalPriceGems stays null when no pre-sale price is passed. DefaultValue(null) lets a
        /// serializer that ignores default values omit it.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public int? OriginalPriceGems { get; set; }

    }
}

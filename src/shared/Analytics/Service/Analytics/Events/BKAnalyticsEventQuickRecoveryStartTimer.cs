/*
 * Timer_Start analytics event holding three integers from the caller: the building tile, the timer
 * value and a gem price. Each is copied unchanged into a public field.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventQuickRecoveryStartTimer : BaseBKAnalyticsSessionEvent
    {
        #region Fields

        public int BuildingTileId;
        public int TimerSet;
        public int PriceGems;
        #endregion

        #region Constructor

        public BKAnalyticsEventQuickRecoveryStartTimer(int buildingId, int timerTime, int priceGems) : base("Timer_Start")
        {
            BuildingTileId = buildingId;
            TimerSet = timerTime;
            PriceGems = priceGems;
        }
        #endregion
    }
}

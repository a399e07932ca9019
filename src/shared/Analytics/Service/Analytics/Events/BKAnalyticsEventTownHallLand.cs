/*
 * TownHall_Land analytics event holding the gems earned and a trigger string supplied by the
 * caller, both set once by the constructor.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTownHallLand : BaseBKAnalyticsSessionEvent
    {
        #region Fields

        public int TotalGemsEarned;
        public string TriggeredBy;
        #endregion

        #region Constructor

        public BKAnalyticsEventTownHallLand(int gemsEarned, string triggeredBy) : base("TownHall_Land")
        {
            this.TotalGemsEarned = gemsEarned;
            this.TriggeredBy = triggeredBy;
        }
        #endregion
    }
}

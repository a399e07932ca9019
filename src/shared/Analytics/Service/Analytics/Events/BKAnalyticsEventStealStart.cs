/*
 * Steal_Start analytics event carrying only the steal id, which the Steal_End event also records.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventStealStart : BaseBKAnalyticsSessionEvent
    {
        #region Fields

        public int StealId;
        #endregion

        #region Constructor

        public BKAnalyticsEventStealStart(int stealId) : base("Steal_Start") 
        {
            this.StealId = stealId;
        }
        #endregion
    }
}

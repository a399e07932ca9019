/*
 * Vending_Machine_Enter analytics event with no data beyond what the base session event holds.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEvenVendingMachineEnter : BaseBKAnalyticsSessionEvent
    {
        #region Constructor

        public BKAnalyticsEvenVendingMachineEnter() : base("Vending_Machine_Enter")
        {
        }
        #endregion
    }
}

/*
 * Vending_Machine_Exit analytics event recording only the caller's free-item flag.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEvenVendingMachineExit : BaseBKAnalyticsSessionEvent
    {
        public bool FreeItem;

        public BKAnalyticsEvenVendingMachineExit(bool freeItem) : base("Vending_Machine_Exit")
        {
            this.FreeItem = freeItem;
        }
    }
}

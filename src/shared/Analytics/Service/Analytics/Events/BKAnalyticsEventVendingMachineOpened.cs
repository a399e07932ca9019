/*
 * VM_Open analytics event recording only the vending machine's opening source as its enum name,
 * matching the TriggeredBy field of the VM_Close event.
 */
using BoardKings.Gatcha;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventVendingMachineOpened : BaseBKAnalyticsSessionEvent
    {
        #region Properties

        public string TriggeredBy { get; private set; }
        #endregion

        #region Constructor

        public BKAnalyticsEventVendingMachineOpened(OpenVendingMachineSourceType triggeredBy) : base("VM_Open")
        {
            this.TriggeredBy = triggeredBy.ToString();
        }
        #endregion
    }
}

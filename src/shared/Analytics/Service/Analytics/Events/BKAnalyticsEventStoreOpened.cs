/*
 * Store_Open analytics event recording the shop's opening source as its enum name and an optional
 * extra string, which may be null. The same pair of values is recorded on the Store_Close event.
 */
using BoardKings.GUI.Shop.Communication.Signals;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventStoreOpened : BaseBKAnalyticsSessionEvent
    {
        #region Properties

        public string TriggeredBy { get; private set; }
        [DefaultValue(null)]
        public string TriggeredByData { get; private set; }
        #endregion

        #region Constructor

        public BKAnalyticsEventStoreOpened(OpenShopSourceType triggeredBy, string triggeredByData) : base("Store_Open")
        {
            this.TriggeredBy = triggeredBy.ToString();
            this.TriggeredByData = triggeredByData;
        }
        #endregion
    }
}

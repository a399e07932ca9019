/*
 * Session_Start analytics event whose trigger, jail flag and IDFA are public fields the caller
 * sets after construction. The constructor only supplies the event name.
 */
using BoardKings.Player;
using Newtonsoft.Json;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventSessionStart : BaseBKAnalyticsSessionEvent
    {
        #region Properties

        [DefaultValue(null)]
        public string TriggeredBy;
        public bool IsInJail;
        [DefaultValue("")]
        public string IDFA;
        #endregion

        #region Constructor

        public BKAnalyticsEventSessionStart() : base("Session_Start")
        {
        }
        #endregion
    }
}

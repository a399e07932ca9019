/*
 * Server error analytics event that extends the generic error event with the name of the server
 * action that triggered it. The message and error id go to the base event.
 */
using BoardKings.Game.Communication.Server;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventServerError : BKAnalyticsEventError
    {
        #region Properties

        public string TriggeredBy { get; private set;}
        #endregion

        #region Constructor

        public BKAnalyticsEventServerError(string errorMessage, int errorId, ServerActionType triggeredBy) : base(errorMessage, errorId)
        {
            this.TriggeredBy = triggeredBy.ToString();
        }
        #endregion
    }
}

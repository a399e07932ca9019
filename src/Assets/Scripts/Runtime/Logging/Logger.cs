/*
 * Dispatches a log event by the interface it implements. Fabric exceptions go to Crashlytics as
 * custom exceptions, other Kibana exceptions go to JellyLogger at error level, and any other event
 * is dropped.
 */
using Fabric.Crashlytics;
using MideRel.Logs;

namespace BoardKings.LogEvents
{
    /// <summary>
    /// The logger for Kibana and Fabric.
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Logs the event
        /// </summary>
        public static void Event(ILogEvent ev)
        {
            if (ev is IFabricException)
            {
                var fabricException = ev as IFabricException;
                // A null stack trace is passed on as an empty string.
                var stackTrace = !string.IsNullOrEmpty(fabricException.StackTrace) ? fabricException.StackTrace : string.Empty;
                Crashlytics.RecordCustomException(fabricException.Name, fabricException.Reason, stackTrace);
            }
            else if (ev is IKibanaException)
            {
                JellyLogger.Log(ev.Condition, LogLevelType.Error);
            }
        }
    }
}

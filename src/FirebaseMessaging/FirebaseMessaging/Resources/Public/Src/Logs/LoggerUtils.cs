/*
 * Logs through an IJellyLogger only if it is non-null; a null target does nothing, without
 * throwing.
 */
namespace MideRel.Logs
{
    public static class LoggerUtils
    {
        public static void SafeLog(this IJellyLogger target, string message, LogLevelType logLevel = LogLevelType.Log,
            params object[] parameters)
        {
            if (target == null) return;

            target.Log(message, logLevel, parameters);
        }
    }
}

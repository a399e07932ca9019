/*
 * Sends formatted log messages to the Unity console as an override of BasicLogger's OnLogged hook.
 * It picks Debug.Log, LogWarning or LogError by log level.
 */
using System;

namespace MideRel.Logs {
    public class UnityLogger : BasicLogger {
        private const string UNSUPPORTED_LOG_LEVEL_ERROR_FORMAT = "Log level {0} is unsupported";

        public UnityLogger(string logPrefix) : base(logPrefix) {
        }

        public UnityLogger() {
        }

        protected override void OnLogged(LogLevelType logLevel, string formattedMessage) {
            switch (logLevel) {
                // Trace has no channel of its own in Unity, so it shares Debug.Log with ordinary
                // Log messages.
                case LogLevelType.Trace: 
                case LogLevelType.Log:
                    UnityEngine.Debug.Log(formattedMessage);
                    break;
                case LogLevelType.Warn:
                    UnityEngine.Debug.LogWarning(formattedMessage);
                    break;
                // Exception messages are shown as Unity errors, like Error.
                case LogLevelType.Error: 
                case LogLevelType.Exception:
                    UnityEngine.Debug.LogError(formattedMessage);
                    break;
                // Any other value, such as an out-of-range integer cast to LogLevelType, throws.
                default:
                    throw new ArgumentOutOfRangeException("logLevel", string.Format(UNSUPPORTED_LOG_LEVEL_ERROR_FORMAT, logLevel));
            }
        }
    }
}

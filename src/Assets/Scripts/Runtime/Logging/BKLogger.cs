/*
 * Routes each formatted log message either to the Unity console or to an infrastructure callback.
 * For each message, OnLogged asks the ShouldLog predicate about the message's level. If the
 * predicate is unset or returns true, the message is printed with the Unity call that matches its
 * level. If it returns false, the message goes only to SendToInfra, and only when that callback is
 * set.
 */
using System;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Logs
{
    public class BKLogger : BasicLogger
    {
        public Action<string, LogLevelType> SendToInfra;

        /// <summary>
        /// If this evaluates to false, the log will not appear in unity.
        /// </summary>
        public Predicate<LogLevelType> ShouldLog;

        public BKLogger(string logPrefix = null)
            : base(logPrefix)
        {
            IsEnabled = false;
        }
        
        protected override void OnLogged(LogLevelType logLevel, string formattedMessage)
        {
            // For example, if ShouldLog returns false for Trace, a Trace message is handed to
            // SendToInfra and never printed.
            var ignoreLog = ShouldLog != null && !ShouldLog(logLevel);
            if (ignoreLog)
            {
                if (SendToInfra != null)
                {
                    SendToInfra.SafeInvoke(formattedMessage, logLevel);
                }
            }
            else
            {
                PrintMessage(logLevel, formattedMessage);
            }
        }

        private void PrintMessage(LogLevelType logLevel, string formattedMessage)
        {
            // Only these five levels are handled here; a message at any other level prints
            // nothing.
            switch (logLevel)
            {
                case LogLevelType.Trace:
                case LogLevelType.Log:
                    {
                        Debug.Log(formattedMessage);
                    }
                    break;
                case LogLevelType.Warn:
                    {
                        Debug.LogWarning(formattedMessage);
                    }
                    break;
                case LogLevelType.Error:
                case LogLevelType.Exception:
                    {
                        Debug.LogError(formattedMessage);
                    }
                    break;
            }
        }
    }
}

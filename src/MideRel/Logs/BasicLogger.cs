/*
 * Filters a message by IsEnabled and MinLogLevel, fills in its format arguments, and stamps it
 * with level, local time, frame count and prefix. It then passes the line to ReceivedLog listeners
 * and to OnLogged for subclasses.
 */
using System;
using UnityEngine;

namespace MideRel.Logs {
  /// <summary>
  /// Logger that formats messages with its prefix and hands them to its listeners (ReceivedLog)
  /// and to OnLogged, which derived loggers override to print them.
  /// </summary>
  public class BasicLogger : IJellyLogger {
    private const string PRETTY_FORMAT = "[{0} ({1:HH:mm:ss}) - {2}] {3}{4}";

    public BasicLogger(string logPrefix) {
      LogPrefix = logPrefix;
      IsEnabled = true;
      MinLogLevel = LogLevelType.Trace;
    }

    public BasicLogger() : this(null) {
    }

    public event Action<LogLevelType, string> ReceivedLog;

    public string LogPrefix { get; set; }

    public bool IsEnabled { get; set; }

    public LogLevelType MinLogLevel { get; set; }

    public void Log(string message, LogLevelType logLevel = LogLevelType.Log, params object[] parameters) {
      if(!IsEnabled || logLevel < MinLogLevel) {
        return;
      }

      // Formatting is skipped without arguments, so a message holding braces but no parameters is
      // passed as is.
      if(parameters != null && parameters.Length > 0 && message != null) {
        message = string.Format(message, parameters);
      }

      string prefix = string.IsNullOrEmpty(LogPrefix) ? string.Empty : LogPrefix + ": ";
      // Level Warn, frame 812, prefix "Net" and message "down" give "[Warn (hh:mm:ss) - 812] Net:
      // down".
      string formattedMessage = string.Format(PRETTY_FORMAT, logLevel, DateTime.Now, Time.frameCount, prefix, message);

      if(ReceivedLog != null) {
        ReceivedLog(logLevel, formattedMessage);
      }

      OnLogged(logLevel, formattedMessage);
    }

    protected virtual void OnLogged(LogLevelType logLevel, string formattedMessage) {
    }
  }
}

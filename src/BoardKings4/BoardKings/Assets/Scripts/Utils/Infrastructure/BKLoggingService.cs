/*
 * Central logging hub. It creates one BasicLogger per prefix and subscribes to each logger's
 * ReceivedLog, so everything they log funnels into LogMessage alongside direct Log calls.
 * LogMessage sends a message to the default Unity logger when logging is enabled and its level is
 * allowed. Otherwise it strips a pretty-print header from the message and raises MessageLogged
 * with a stack trace and a mapped infra level. Initialize runs after injection and sets the
 * enabled flag, the allowed levels and JellyLogger's minimum level from configuration. Dispose
 * unregisters and removes every logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.InfraClient.Logging;
using MideRel.InfraClient.Logging.Sources;
using strange.extensions.context.api;
using UnityEngine;

namespace BoardKings.Logs
{
    public class BKLoggingService : IDisposable, ILoggingSource, IJellyLogger, IBKLoggingService
    {
        private const string LOGGER_NOT_FOUND = "ERROR: Logger {0} does not exist.";

        /// <summary>
        /// The pieces combine into a case-insensitive header pattern such as "[Info (10:15:30) -
        /// 7]": a bracketed word, a time in parentheses, a dash and an integer.
        /// </summary>
        private const string REGEX_START_BRACE = @"(\[)";
        private const string REGEX_END_BRACE = @"(\])";
        private const string REGEX_WORD_BRACE = @"((?:[a-z][a-z]+))";
        private const string REGEX_WHITE_SPACE = @"(\s+)";
        private const string REGEX_START_ROUND_BRACE = @"(\()";
        private const string REGEX_END_ROUND_BRACE = @"(\))";
        private const string REGEX_TIME_BRACE = @"((?:(?:[0-1][0-9])|(?:[2][0-3])|(?:[0-9])):(?:[0-5][0-9])(?::[0-5][0-9])?(?:\s?(?:am|AM|pm|PM))?)";
        private const string REGEX_DASH = @"(-)";
        private const string REGEX_INT = @"(\d+)";
        private const string REGEX_PRETTY_PRINT = REGEX_START_BRACE + REGEX_WORD_BRACE + REGEX_WHITE_SPACE + REGEX_START_ROUND_BRACE + REGEX_TIME_BRACE + REGEX_END_ROUND_BRACE + REGEX_WHITE_SPACE + REGEX_DASH + REGEX_WHITE_SPACE + REGEX_INT + REGEX_END_BRACE;


        /// <summary>
        /// Shared by all instances and compiled once, because it is static.
        /// </summary>
        private static readonly Regex FilterPrettyLogging = new Regex(REGEX_PRETTY_PRINT, RegexOptions.IgnoreCase | RegexOptions.Singleline);

        // Allow to log from any source - A generic source for the service.
        public event Action<LogLevelType, string> ReceivedLog;
        /// <summary>
        /// Raised with the cleaned message, the stack trace and the mapped level for messages that
        /// do not pass the filter.
        /// </summary>
        public event Action<string, string, LoggingLevelType> MessageLogged;

        /// <summary>
        /// Keyed by prefix; each entry is subscribed to OnLoggerReceivedLog while it remains in the
        /// map.
        /// </summary>
        private Dictionary<string, IJellyLogger> _loggers = new Dictionary<string, IJellyLogger>();
        private IJellyLogger _defaultLogger = new UnityLogger();
        /// <summary>
        /// Levels absent from this set fail PassedFilter.
        /// </summary>
        private HashSet<LogLevelType> _allowedLogLevels = new HashSet<LogLevelType>();

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        public string LogPrefix { get; set; }

        public bool IsEnabled { get; set; }

        public LogLevelType MinLogLevel { get; set; }

        /// <summary>
        /// Every level is allowed first and the configured levels are then removed, so the list
        /// works as a deny list. DeniedLogLevels must be non-null for the loop.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            BKLoggingServiceConfiguration config = ConfigurationManager.GetConfiguration<BKLoggingServiceConfiguration>();

            IsEnabled = config.IsEnabled;

            AllowAllLevels();
            foreach (var deniedLevel in config.DeniedLogLevels)
            {
                DenyLevel(deniedLevel);
            }

            JellyLogger.MinLogLevel = config.JellyLoggerMinLevel;
        }

        /// <summary>
        /// A repeated prefix returns the same instance. A new logger is subscribed before it is
        /// stored.
        /// </summary>
        public IJellyLogger GetLogger(string prefix)
        {
            IJellyLogger result;
            if (!_loggers.TryGetValue(prefix, out result))
            {
                result = new BasicLogger(prefix);
                RegisterLogger(result);
                _loggers.Add(prefix, result);
            }

            return result;
        }

        /// <summary>
        /// An unknown prefix is reported as a warning through Log, which is itself subject to the
        /// filter.
        /// </summary>
        public void RemoveLogger(string prefix)
        {
            IJellyLogger loggerToRemove;
            if (_loggers.TryGetValue(prefix, out loggerToRemove))
            {
                UnregisterLogger(loggerToRemove);
                _loggers.Remove(prefix);
            }
            else
            {
                Log(string.Format(LOGGER_NOT_FOUND, prefix), LogLevelType.Warn);
            }
        }

        public void RemoveAllLoggers()
        {
            // The keys are copied first because RemoveLogger changes the dictionary, which would
            // break a live enumeration of it.
            string[] keys = _loggers.Keys.ToArray();
            foreach (string key in keys)
            {
                RemoveLogger(key);
            }
        }

        /// <summary>
        /// Matches by reference and then removes by prefix. An unregistered logger is ignored
        /// without a warning.
        /// </summary>
        public void RemoveLogger(IJellyLogger logger)
        {
            string prefix = null;
            foreach (KeyValuePair<string, IJellyLogger> it in _loggers)
            {
                if (ReferenceEquals(it.Value, logger))
                {
                    prefix = it.Key;
                    break;
                }
            }

            if (prefix != null)
            {
                RemoveLogger(prefix);
            }
        }

        public void Log(string message, LogLevelType logLevel = LogLevelType.Log, params object[] parameters)
        {
            LogMessage(message, logLevel, parameters);
        }

        public void AllowLevel(LogLevelType logLevel)
        {
            _allowedLogLevels.Add(logLevel);
        }

        public void DenyLevel(LogLevelType logLevel)
        {
            _allowedLogLevels.Remove(logLevel);
        }

        public void AllowAllLevels()
        {
            Array values = Enum.GetValues(typeof(LogLevelType));
            foreach (LogLevelType logValue in values)
            {
                AllowLevel(logValue);
            }
        }

        public void DenyAllLevels()
        {
            _allowedLogLevels.Clear();
        }

        public void Dispose()
        {
            RemoveAllLoggers();
        }

        private void RegisterLogger(IJellyLogger logger)
        {
            logger.ReceivedLog += OnLoggerReceivedLog;
        }

        private void UnregisterLogger(IJellyLogger logger)
        {
            logger.ReceivedLog -= OnLoggerReceivedLog;
        }

        private void OnLoggerReceivedLog(LogLevelType logLevel, string message)
        {
            LogMessage(message, logLevel);
        }

        /// <summary>
        /// Passing messages go to the Unity logger with their parameters. When IsEnabled is false,
        /// every message takes the infra path, and the parameters are dropped there.
        /// </summary>
        private void LogMessage(string message, LogLevelType logLevel, params object[] parameters)
        {
            if (PassedFilter(logLevel))
            {
                _defaultLogger.Log(message, logLevel, parameters);
            }
            else
            {
                SendLogToInfra(message, logLevel);
            }
        }

        private void SendLogToInfra(string message, LogLevelType logLevel)
        {
            string stackTrace = StackTraceUtility.ExtractStackTrace();
            try
            {
                // If Replace throws, the original message is kept. A message made only of a header
                // becomes empty and is not raised.
                message = FilterPrettyLogging.Replace(message, string.Empty);
            }
            catch (Exception)
            {
            }

            // Check that there is a message and its not a JellyLogger premature log,
            // so that the logger can be initialized on JellyLogger.Initialize in EntryPoint.Awake.
            if (!string.IsNullOrEmpty(message))
            {
                MessageLogged.SafeInvoke(message, stackTrace, GetInfraLoggingLevel(logLevel));
            }
        }

        /// <summary>
        /// Trace and Log both map to the infra Log level. Any unlisted value maps to None.
        /// </summary>
        private LoggingLevelType GetInfraLoggingLevel(LogLevelType logLevel)
        {
            switch (logLevel)
            {
                case LogLevelType.Error:
                    return LoggingLevelType.Error;
                case LogLevelType.Warn:
                    return LoggingLevelType.Warn;
                case LogLevelType.Trace:
                    return LoggingLevelType.Log;
                case LogLevelType.Log:
                    return LoggingLevelType.Log;
                case LogLevelType.Exception:
                    return LoggingLevelType.Exception;
                default:
                    return LoggingLevelType.None;
            }
        }

        /// <summary>
        /// Both the enabled flag and membership in the allowed set are required.
        /// </summary>
        private bool PassedFilter(LogLevelType logLevel)
        {
            return IsEnabled && _allowedLogLevels.Contains(logLevel);
        }
    }

    /// <summary>
    /// Configuration read in Initialize: the enabled flag, the levels to deny, and JellyLogger's
    /// minimum level.
    /// </summary>
    public class BKLoggingServiceConfiguration : IConfigurable
    {
        public bool IsEnabled { get; set; }

        public LogLevelType[] DeniedLogLevels { get; set; }

        public LogLevelType JellyLoggerMinLevel { get; set; }
    }
}

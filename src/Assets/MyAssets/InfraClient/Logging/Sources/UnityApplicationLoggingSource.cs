/*
 * Forwards every message Unity reports through Application.logMessageReceived to MessageLogged
 * subscribers, converting Unity's LogType into a LoggingLevelType on the way. The subscription is
 * made in the constructor and removed only in Dispose.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace MideRel.InfraClient.Logging.Sources
{
	public class UnityApplicationLoggingSource : ILoggingSource
	{
		public UnityApplicationLoggingSource()
		{
			Application.logMessageReceived += OnLogReceived;
		}

		public event Action<string, string, LoggingLevelType> MessageLogged;
		private void OnLogReceived(string condition, string stackTrace, LogType type)
		{
			MessageLogged.SafeInvoke(condition, stackTrace, TranslateUnityErrorType(type));
		}

		/// <summary>
		/// Error and Assert both map to Error, Warning to Warn, Log to Debug and Exception to
		/// Fatal; any other value yields None.
		/// </summary>
		private LoggingLevelType TranslateUnityErrorType(LogType toTranslate)
		{
			switch (toTranslate)
			{
				case LogType.Error:
					return LoggingLevelType.Error;
				case LogType.Assert:
					return LoggingLevelType.Error;
				case LogType.Warning:
					return LoggingLevelType.Warn;
				case LogType.Log:
					return LoggingLevelType.Debug;
				case LogType.Exception:
					return LoggingLevelType.Fatal;
				default:
					return LoggingLevelType.None;
			}
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLogReceived;
		}
	}
}

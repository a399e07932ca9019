/*
 * Passes analytics payloads on to Facebook app events through the injected IFacebookManager.
 * SubmitEvent deserializes the JSON payload, takes out the required EventName and an optional
 * numeric Value, and keeps the remaining keys as parameters. The send runs in a coroutine on the
 * shared helper object one frame later. That coroutine then logs whether the send succeeded or
 * failed and writes a debug dump of the event.
 */
using MideRel.Analytics;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;
using MideRel.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Analytics.Sender
{
	public class FacebookSender : IAnalyticsSender
	{
		public event Action<string> ServerResponse;

		#region consts
		private const string DEBUG_EVENT_EVENTNAME = "EventName={0} ,Value={1} [";
		private const string DEBUG_EVENT_DICTIONARY = "Key={0} Value={1}, ";
		private const string FACEBOOK_EVENT_NAME = "EventName";
		private const string FACEBOOK_EVENT_VALUE = "Value";
		#endregion

		private IFacebookManager _facebookManager;

		public FacebookSender(IFacebookManager facebookManager)
		{
			_facebookManager = facebookManager;
		}

		public void SubmitSingleEvent(SerializedEventToSend eventToSend)
		{
			JellyLogger.Log("FacebookSender: Submit single event to send ", LogLevelType.Trace);
			SubmitEvent(eventToSend);
		}

		public void SubmitBatchedEvent(SerializedEventToSend eventToSend)
		{
			JellyLogger.Log("FacebookSender: Submit batch to send ", LogLevelType.Trace);
			SubmitEvent(eventToSend);
		}

		void SubmitEvent(SerializedEventToSend eventToSend)
		{
			Dictionary<string, object> deserializedEvent = JsonUtil.Deserialize<Dictionary<string, object>>(eventToSend.SerializedEvent);
			// EventName must be present and must be a string. If the key is missing, a
			// KeyNotFoundException is thrown; if it is not a string, an InvalidCastException is
			// thrown. The key is removed so it is not also sent as a parameter.
			string eventName = (string)deserializedEvent[FACEBOOK_EVENT_NAME];
			deserializedEvent.Remove(FACEBOOK_EVENT_NAME);
			float? value = null;
			if (deserializedEvent.ContainsKey(FACEBOOK_EVENT_VALUE))
			{
				object oValue = deserializedEvent[FACEBOOK_EVENT_VALUE];
				// Convert.ToSingle accepts numbers and numeric strings, so "2.5" becomes 2.5f. If
				// the conversion fails, the error is logged and the event is sent without a value.
				try
				{
					value = Convert.ToSingle(oValue);
				}
				catch (Exception e)
				{
					JellyLogger.Log("Error checking value in dictionary {0}", LogLevelType.Error, e.Message);
					value = null;
				}
				deserializedEvent.Remove(FACEBOOK_EVENT_VALUE);
			}
			JBMonoHelper.HelperGameObject.StartCoroutine(SendEventCoroutine(eventName, value, deserializedEvent));
		}

		private IEnumerator SendEventCoroutine (string eventName, float? value, Dictionary<string, object> facebookParams)
		{
			bool failed = false;

			// Waits one frame before calling Facebook.
			yield return 0;

			Action<FacebookSdkCallFailReason, string> onFail = (facebookSdkCallFailReason, str) =>
				{
					failed = true;
					return;
				};

			_facebookManager.LogAppEvent(eventName, value, facebookParams, onFail);

			// The flag is read straight after LogAppEvent returns, so only an onFail call made
			// before that return shows up here.
			if (failed)
			{
				JellyLogger.Log("FacebookSender: Failed sending event to Facebook", LogLevelType.Log);
			}
			else
			{
				JellyLogger.Log("FacebookSender: Sent events successfully", LogLevelType.Log);
			}

			// For example, the debug string looks like "EventName=purchase ,Value=2.5 [Key=level
			// Value=3,  ]".
			string eventDebugString = String.Format(DEBUG_EVENT_EVENTNAME, eventName, value.HasValue ? value.ToString() : "null");
			foreach (var kvp in facebookParams)
			{
				eventDebugString += String.Format(DEBUG_EVENT_DICTIONARY, kvp.Key, kvp.Value.ToString());
			}
			eventDebugString += " ]";

			JellyLogger.Log("FacebookSender: facebook event:", LogLevelType.Log);
			JellyLogger.Log(eventDebugString, LogLevelType.Log);
		}
	}
}

/*
 * Sends already-serialized analytics events to the URL each event carries, posting the payload as
 * ASCII bytes from a coroutine on a shared helper object. Single and batched submissions take the
 * same path. The outcome is only written to the log.
 */
using MideRel.Analytics;
using MideRel.Logs;
using MideRel.Utils;
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace BoardKings.Analytics.Sender
{
	public class GoogleCloudAnalyticsSender : IAnalyticsSender
	{
		private const float TIMEOUT_SECS = 10f;
		private const string TIMEDOUT_ERROR_FORMAT = "Google Cloud Analytics timed-out request {0}.";

		public event Action<string> ServerResponse;

		public void SubmitSingleEvent(SerializedEventToSend eventToSend)
		{
			SubmitEvent(eventToSend);
		}

		public void SubmitBatchedEvent(SerializedEventToSend eventToSend)
		{
			SubmitEvent(eventToSend);
		}

		void SubmitEvent(SerializedEventToSend eventToSend)
		{
			// An event is valid only if it is non-null and has a non-empty URL and a non-empty
			// payload. Invalid events are logged as errors and dropped without any request.
			if (!IsEventValid(eventToSend))
			{
				JellyLogger.Log("Unable to send event", LogLevelType.Error);
				return;
			}
			JBMonoHelper.HelperGameObject.StartCoroutine(SendWebRequest(eventToSend));
		}

		IEnumerator SendWebRequest(SerializedEventToSend eventToSend)
		{
			// Time.time follows the game's time scale, so the 10-second limit counts scaled
			// seconds.
			float timeout = Time.time + TIMEOUT_SECS;

			WWW webRequest  = new WWW(eventToSend.SendToUrl, Encoding.ASCII.GetBytes(eventToSend.SerializedEvent));
			// Checks once per frame and stops when the request finishes, reports an error, or
			// reaches the deadline.
			while (!webRequest.isDone && webRequest.error == null && Time.time < timeout)
			{
				yield return null;
			}

			string errorMessage = string.Empty;
			// A request that is still not done counts as timed out, and this check runs before the
			// error text is looked at.
			if (!webRequest.isDone)
			{
				errorMessage = string.Format(TIMEDOUT_ERROR_FORMAT, eventToSend.SendToUrl);
			}
			else if (webRequest.error != null)
			{
				errorMessage = webRequest.error;
			}

			if (!string.IsNullOrEmpty(errorMessage))
			{
				JellyLogger.Log(errorMessage, LogLevelType.Error);
			}
		}

		bool IsEventValid(SerializedEventToSend eventToSend)
		{
			return (eventToSend != null && !string.IsNullOrEmpty(eventToSend.SendToUrl) && !string.IsNullOrEmpty(eventToSend.SerializedEvent));   
		}
	}
}

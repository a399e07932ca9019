/*
 * Posts serialized analytics events over HTTP, and single and batched submissions take the same
 * path. Each event's text is ASCII-encoded and posted from a coroutine hosted on a shared helper
 * object, so the submit call returns before the request completes. A failed request is logged as
 * an error and not retried.
 */
using System;
using System.Collections;
using System.Text;
using BoardKings.Analytics;
using BoardKings.Utils;
using MideRel.Analytics;
using MideRel.Logs;
using MideRel.Utils;
using UnityEngine;

namespace BoardKings.Analytics.Sender
{
    public class GardevelAnalyticsSender : IAnalyticsSender
    {
        public event Action<string> ServerResponse;

        public void SubmitSingleEvent(SerializedEventToSend eventToSend)
        {
            SubmitEvent(eventToSend);
        }

        public void SubmitBatchedEvent(SerializedEventToSend eventToSend)
        {
            SubmitEvent(eventToSend);
        }

        private void SubmitEvent(SerializedEventToSend eventToSend)
        {
            var data = Encoding.ASCII.GetBytes(eventToSend.SerializedEvent);
            JBMonoHelper.HelperGameObject.StartCoroutine(SendEventCoroutine(eventToSend.SendToUrl, data));
        }

        private IEnumerator SendEventCoroutine(string url, byte[] data)
        {
            var www = new WWW(url, data);
            yield return www;
            // Only the error is inspected; the body of a successful response is not read.
            if (www.error != null)
            {
                JellyLogger.Log(string.Format("GardevelAnalyticsSender: Failed to send event to {0} with error {1}", 
                    url, www.error), LogLevelType.Error);
            }
        }
    }
}

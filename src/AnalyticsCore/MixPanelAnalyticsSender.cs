  /*
   * Sends serialized payloads over HTTP with Unity's WWW class, inside coroutines on the shared
   * helper object, and logs the error or the response text when each request finishes. Single
   * events are sent as a GET whose URL is built by formatting the payload into SendToUrl. Batches
   * are POSTed as a form field named "data". ServerResponse is never raised here.
   */
  using System;
  using System.Collections;

  using UnityEngine;

  using MideRel.Logs;
  using MideRel.Utils;

namespace MideRel.Analytics {
  public class MixPanelAnalyticsSender : IAnalyticsSender {
    public MixPanelAnalyticsSender() {
    }

    public event Action<string> ServerResponse;

    public void SubmitSingleEvent(SerializedEventToSend eventToSend) {
      JellyLogger.Log("MixPanelAnalyticsSender: Submit single event to send ", LogLevelType.Trace);

      // SendToUrl must contain a {0} placeholder; the payload is inserted as is, with no URL
      // encoding in this method.
      JBMonoHelper.HelperGameObject.StartCoroutine(this.SendEventCoroutine(string.Format(eventToSend.SendToUrl, eventToSend.SerializedEvent)));
    }

    public void SubmitBatchedEvent(SerializedEventToSend eventToSend) {
      JellyLogger.Log("MixPanelAnalyticsSender: Submit batch to send ", LogLevelType.Trace);
      WWWForm form = new WWWForm();

      form.AddField("data", eventToSend.SerializedEvent);

      JBMonoHelper.HelperGameObject.StartCoroutine(SendEventCoroutine(eventToSend.SendToUrl, form));
    }

    private IEnumerator SendEventCoroutine(string url, WWWForm form = null) {
      // WWW built with only a URL issues a GET; built with a form, it issues a POST.
      WWW www = form == null ? new WWW(url) : new WWW(url, form);

      yield return www;

      // A failed request is only logged, and its payload is not kept.
      if(www.error != null) {
        JellyLogger.Log(string.Format("MixPanelAnalyticsSender: Failed to send event to {0} with error {1}", url, www.error), LogLevelType.Error);
      }
      else {
        JellyLogger.Log(string.Format("MixPanelAnalyticsSender: Sent events with reponse {0}", www.text), LogLevelType.Trace);
      }
    }
  }
}

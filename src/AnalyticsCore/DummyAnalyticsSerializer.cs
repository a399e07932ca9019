  /*
   * Stands in for a real serializer by raising OnSendSerializedEvent with an empty payload,
   * ignoring the events and the session context.
   */
  using System;
  using System.Collections.Generic;
  using UnityEngine;
  using MideRel.Extensions;

namespace MideRel.Analytics {
  public class DummyAnalyticsSerializer : IAnalyticsSerializer {
    public DummyAnalyticsSerializer() {
    }

    public event Action<SerializedEventToSend> OnSendSerializedEvent;
    public event Action<SerializedEventToSend> OnSendSerializedEventBatch;

    public void LogEvent(AbstractAnalyticsEvent eventToLog, IDictionary<string, object> sessionContext) {
      this.OnSendSerializedEvent.SafeInvoke(new SerializedEventToSend());
    }

    public void LogEventBatch(List<AbstractAnalyticsEvent> eventsToLog, IDictionary<string, object> sessionContext) {
      // Batches are also reported through the single-event event, so a connected sender receives
      // SubmitSingleEvent, not SubmitBatchedEvent.
      this.OnSendSerializedEvent.SafeInvoke(new SerializedEventToSend());
    }
  }
}

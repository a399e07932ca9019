  /*
   * Accepts serialized events and discards them; ServerResponse is never raised.
   */
  using System;

  namespace MideRel.Analytics
  {
    public class DummyAnalyticsSender : IAnalyticsSender {
      public DummyAnalyticsSender() {
      }

      public event Action<string> ServerResponse;
      public void SubmitSingleEvent(SerializedEventToSend eventToSend) {
      }

      public void SubmitBatchedEvent(SerializedEventToSend eventToSend) {
      }
    }
  }

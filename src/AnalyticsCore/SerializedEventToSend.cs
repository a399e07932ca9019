  /*
   * Carries the payload text and destination URL from a serializer to a sender; for single events,
   * the sender uses the URL as a format string.
   */
  namespace MideRel.Analytics
  {
    public class SerializedEventToSend {
      public SerializedEventToSend()
      {
      }

      public string SerializedEvent { get; set; }
      public string SendToUrl { get; set; }
    }
  }

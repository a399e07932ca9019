  /*
   * Joins one batcher, serializer and sender into a chain through event subscriptions. Events
   * enter the batcher; batches it releases go to the serializer with the shared session context,
   * and serialized payloads go on to the sender. The links are made once in the constructor and
   * never removed. LogImmediate bypasses the batcher and serializes a single event right away.
   */
  using System.Collections.Generic;

  using MideRel.Utils;

namespace MideRel.Analytics {
  public class AnalyticsPipeline {
    private readonly IEventBatcher _batcher;
    private readonly IAnalyticsSerializer _serializer;
    private readonly IAnalyticsSender _sender;

    /// <summary>
    /// Holds a reference to the manager's dictionary, not a copy, so serialization uses the session
    /// values current at that moment.
    /// </summary>
    private Dictionary<string, object> _sessionContext;


    public AnalyticsPipeline(IEventBatcher batcher, IAnalyticsSerializer serializer, IAnalyticsSender sender, Dictionary<string, object> sessionContext) {
      ArgumentValidator.AssertNotNull(batcher, "batcher");
      ArgumentValidator.AssertNotNull(serializer, "serializer");
      // Only the three components are checked; a null sessionContext is accepted and passed to the
      // serializer as is.
      ArgumentValidator.AssertNotNull(sender, "sender");

      this._batcher = batcher;
      this._serializer = serializer;
      this._sender = sender;

      this._sessionContext = sessionContext;

      this.LinkBatcherToSerializer();
      this.LinkSerializerToSender();
    }

    private void LinkBatcherToSerializer() {
      this._batcher.OnSubmitBatch += this.SerializeBatch;
      this._batcher.OnSubmitSingleEvent += this.SerializeSingleEvenet;
    }

    private void LinkSerializerToSender() {
      // Single payloads go to SubmitSingleEvent and batch payloads to SubmitBatchedEvent.
      this._serializer.OnSendSerializedEvent += this._sender.SubmitSingleEvent;
      this._serializer.OnSendSerializedEventBatch += this._sender.SubmitBatchedEvent;
    }

    public void LogEvent(AbstractAnalyticsEvent eventToLog) {
      this._batcher.EnqueueIntoBatch(eventToLog);
    }

    protected void SerializeBatch(List<AbstractAnalyticsEvent> list) {
      this._serializer.LogEventBatch(list, _sessionContext);
    }

    protected void SerializeSingleEvenet(AbstractAnalyticsEvent eventToParse) {
      this._serializer.LogEvent(eventToParse, _sessionContext);
    }

    public void SubmitAllPendingEvents() {
      this._batcher.SubmitBatch();
    }
    
    public void LogImmediate(AbstractAnalyticsEvent eventToLog) {
      SerializeSingleEvenet(eventToLog);
    }
  }
}

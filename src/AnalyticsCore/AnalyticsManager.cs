  /*
   * Forwards each event to every registered pipeline and owns two pieces of state they share. One
   * is a session-context dictionary passed by reference to each pipeline; the other is an
   * aggregation manager for counters built up over time. Normal events go through each pipeline's
   * batcher, while aggregated events are popped and sent with LogImmediate, skipping the batchers.
   * On application quit, all remaining aggregated events are flushed.
   */
  using System;
  using System.Collections.Generic;
  using System.Linq.Expressions;

  using Newtonsoft.Json;

  using MideRel.Logs;
  using MideRel.Utils;

namespace MideRel.Analytics {
  public class AnalyticsManager : IAnalyticsManager {
    private readonly List<AnalyticsPipeline> _analyticsPipelines = new List<AnalyticsPipeline>();
    /// <summary>
    /// This one instance is handed to every pipeline, so values set here reach serializers on their
    /// next call, including pipelines added later.
    /// </summary>
    private readonly Dictionary<string, object> _sessionContext = new Dictionary<string, object>();
    private readonly AnalyticsAggregationEventManager _aggregationManager = new AnalyticsAggregationEventManager();

    public AnalyticsManager() {
      JBMonoHelper.HelperGameObject.ApplicationQuit += LogImmediateAllAggregatedEvents;
    }

    public void LogEvent(AbstractAnalyticsEvent eventToLog) {
      // With no pipelines registered, the event is dropped without any message.
      foreach(AnalyticsPipeline q in _analyticsPipelines) {
        q.LogEvent(eventToLog);
      }
    }

    public void SubmitAllPendingEvents() {
      foreach(AnalyticsPipeline q in _analyticsPipelines) {
        q.SubmitAllPendingEvents();
      }
    }

    public void UpdateAggregatedEvent<T>(Expression<Func<T, int>> expression, int delta) where T : AbstractAnalyticsEvent, new () {
      _aggregationManager.UpdateAggregationEvent(expression, delta);
    }

    public void UpdateAggregatedEvent<T>(Expression<Func<T, float>> expression, float delta) where T : AbstractAnalyticsEvent, new () {
      _aggregationManager.UpdateAggregationEvent(expression, delta);
    }

    public void UpdateAggregatedEvent<T>(Expression<Func<T, long>> expression, long delta) where T : AbstractAnalyticsEvent, new () {
      _aggregationManager.UpdateAggregationEvent(expression, delta);
    }

    public void LogImmediateAggregatedEvent<T>() where T : AbstractAnalyticsEvent, new () {
      // Popping removes the event, so a second call made before any further update sends nothing.
      T analyticsEvent = _aggregationManager.PopAggregationEvent<T>();

      if(analyticsEvent == null)
        return;

      foreach(AnalyticsPipeline q in _analyticsPipelines) {
        q.LogImmediate(analyticsEvent);
      }
    }

    public void LogImmediateAllAggregatedEvents() {
      foreach(AbstractAnalyticsEvent analyticsEvent in _aggregationManager.PopAllAggregationEvent())
      {
          foreach(AnalyticsPipeline q in _analyticsPipelines)
          {
              q.LogImmediate(analyticsEvent);
          }
      }
    }

    public void SetSessionParameter(SessionEventContext sessionContextParameter) {
      //Added to make sure all Session Parameters are up to date.
      foreach(AnalyticsPipeline q in _analyticsPipelines) {
        // Pending batches are flushed first so they are serialized with the old session values,
        // not the new ones.
        q.SubmitAllPendingEvents();
      }

      string jsonString = JsonConvert.SerializeObject(sessionContextParameter);
      // The round trip through JSON turns the object's public members into key/value pairs, with
      // values as Json.NET types such as long, double, string or JObject. Existing keys are
      // overwritten; keys not in this object are kept.
      Dictionary<string, object> values = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonString);

      foreach(KeyValuePair<string, object> pair in values) {
        _sessionContext[pair.Key] = pair.Value;
        JellyLogger.Log("Session Parameter Set: " + pair.Key + ":" + pair.Value, LogLevelType.Trace);
      }
    }

    public void AddAnalyticsPipe(IEventBatcher batcher, IAnalyticsSerializer serializer, IAnalyticsSender sender) {
      var pipeline = new AnalyticsPipeline(batcher, serializer, sender, _sessionContext);

      _analyticsPipelines.Add(pipeline);
      JellyLogger.Log("Pipe added to Analytics Manager batcher:" + batcher + " serializer:" + serializer + " sender:" + sender, LogLevelType.Trace);
    }
  }
}

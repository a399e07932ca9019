  /*
   * Size and timeout limits for AnalyticsEventBatcher. Zero for both submits each event at once;
   * zero for only one disables that trigger.
   */
  namespace MideRel.Analytics
  {
    public class BatcherConfig {
      public BatcherConfig(int maxBatchSize, float maxBatchTimeout)
      {
        MaxBatchSize = maxBatchSize;
        MaxBatchTimeout = maxBatchTimeout;
      }

      public BatcherConfig() { }

      public int MaxBatchSize { get; set; }
      public float MaxBatchTimeout { get; set; }
    }
  }

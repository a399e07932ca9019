  /*
   * Holds one provider's configuration: which batcher, serializer and sender to build, the batcher
   * limits, and named keys such as the "Token" the Mixpanel serializer reads.
   */
  using System.Collections.Generic;

namespace MideRel.Analytics {
  public class AnalyticsProviderSettings {
    public AnalyticsProviderSettings() { }


    public string Name { get; set; }
    public BatcherType batcherType { get; set; }
    public SerializerType serializerType { get; set; }
    public SenderType senderType { get; set; }

    public BatcherConfig batcherConfig { get; set; }
    public Dictionary<string, string> Keys { get; set; }



    /// <summary>
    /// AnalyticsBatcher uses batcherConfig; NonBatchingDummy ignores it.
    /// </summary>
    public enum BatcherType { AnalyticsBatcher, NonBatchingDummy }
    public enum SerializerType { MixPanelAnalyticsSerializer, Dummy }
    public enum SenderType { MixPanelAnalyticsSender, Dummy }
  }
}

  /*
   * Builds an AnalyticsManager from settings. For each provider entry in order, it creates a
   * batcher, a serializer and a sender chosen by enum values and joins them into one pipeline.
   * Unmatched serializer and sender types fall back to dummy implementations; the batcher has no
   * such fallback.
   */
  namespace MideRel.Analytics
  {

    public class AnalyticsManagerInitialiser {
      public AnalyticsManagerInitialiser() {
      }

      public static AnalyticsManager InstantiateAnalyticsManager(AnalyticsSettings analyticsSettings) {
        var mgr = new AnalyticsManager();

        // A null Providers list throws here. An empty list yields a manager with no pipelines,
        // which drops every event.
        foreach(AnalyticsProviderSettings settings in analyticsSettings.Providers) {
          IEventBatcher batcher = CreateBatcher(settings);
          IAnalyticsSerializer serializer = CreateSerialiser(settings);
          IAnalyticsSender sender = CreateSender(settings);

          mgr.AddAnalyticsPipe(batcher, serializer, sender);
        }
          
        return mgr;
      }

      private static IEventBatcher CreateBatcher(AnalyticsProviderSettings provider) {
        // An enum value matching neither case leaves null, which the pipeline constructor's
        // not-null check then rejects.
        IEventBatcher batcher = null;

        if(provider.batcherType == AnalyticsProviderSettings.BatcherType.AnalyticsBatcher) {
          batcher = new AnalyticsEventBatcher();
          // A null batcherConfig throws inside SetupBatcher, which reads its properties.
          batcher.SetupBatcher(provider.batcherConfig);
        }
        else if(provider.batcherType == AnalyticsProviderSettings.BatcherType.NonBatchingDummy) {
          batcher = new DummyAnalyticsNonBatchingBatcher();
        }

        return batcher;
      }

      private static IAnalyticsSerializer CreateSerialiser(AnalyticsProviderSettings provider) {
        IAnalyticsSerializer serializer;

        if(provider.serializerType == AnalyticsProviderSettings.SerializerType.MixPanelAnalyticsSerializer) {
          // The provider's Keys dictionary must hold a "Token" entry; otherwise the lookup throws
          // KeyNotFoundException.
          serializer = new MixPanelAnalyticsSerializer();

          ((MixPanelAnalyticsSerializer)serializer).SetSettings(JellyUniqueIdentifierUtil.GetUniqueIdentifier(), provider.Keys["Token"]);
        }
        else {
          // Every serializer type other than the Mixpanel one, including Dummy, ends up here.
          serializer = new DummyAnalyticsSerializer();
        }

        return serializer;
      }

      private static IAnalyticsSender CreateSender(AnalyticsProviderSettings provider) {
        IAnalyticsSender sender;

        if(provider.senderType == AnalyticsProviderSettings.SenderType.MixPanelAnalyticsSender) {
          sender = new MixPanelAnalyticsSender();
        }
        else {
          sender = new DummyAnalyticsSender();
        }

        return sender;
      }
    }
  }

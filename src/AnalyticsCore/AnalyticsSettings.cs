 /*
  * Top-level settings, where each provider entry becomes one pipeline.
  */
 using System.Collections.Generic;

namespace MideRel.Analytics {
 public class AnalyticsSettings {
    public AnalyticsSettings() { }

    public List<AnalyticsProviderSettings> Providers { get; set; }
  }
}

using System.Collections.Generic;

namespace BoardKings.Analytics.Events
{
    /// <summary>
    /// This event should only be tracked in Fabric and Kibana, not in Mixpanel
    /// </summary>
    public class BKAnalyticsEventFinishLevel : BaseBKNonMixPanelEvent
    {
        private const string FINISH_LEVEL_FORMAT = "Finish_Level_{0}";

        private readonly int _finishedPlevel;

        public BKAnalyticsEventFinishLevel(int finishedPlevel) : base("Finish_Level")
        {
            _finishedPlevel = finishedPlevel;
        }

        public override Dictionary<string, object> NonMixPanelDictionaryRepresentation()
        {
            return new Dictionary<string, object>
            {
                {EVENT_NAME_ATTRIBUTE, string.Format(FINISH_LEVEL_FORMAT, _finishedPlevel)},
            };
        }
    }
}

/*
 * Session event "Move_Layout" whose TriggeredBy is the name of the nested source enum value, such
 * as "Quest_Panel". The caller fills the remaining fields.
 */
using System.Collections.Generic;

namespace BoardKings.Analytics.Events.Layouts
{
    public class BKAnalyticsEventLayoutMoved : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLayoutMoved(LayoutMovedSourceType sourceType)
            : base("Move_Layout")
        {
            TriggeredBy = sourceType.ToString();
        }

        public string TriggeredBy { get; set; }
        public bool? MultiplierAdded { get; set; }
        public string TransferToLayout { get; set; }
        public Dictionary<string, long> ResourcesCollectedFromTransition { get; set; }

        /// <summary>
        /// The member names are logged as text through ToString, so renaming a member changes the
        /// reported value.
        /// </summary>
        public enum LayoutMovedSourceType
        {
            Quest_Panel,
            Mayor_Quest,
        }
    }
}

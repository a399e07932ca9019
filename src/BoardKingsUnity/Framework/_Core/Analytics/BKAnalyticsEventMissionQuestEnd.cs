/*
 * Describes the Mission_End analytics event. The constructor takes no arguments, so callers fill
 * every property after construction. The prize dictionaries, juice earned and completion flag are
 * nullable with null defaults, while progression values, wheel totals, session duration and the
 * wheel distribution have no DefaultValue attribute.
 */
using System.Collections.Generic;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventMissionQuestEnd : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventMissionQuestEnd() : base("Mission_End")
        {
        }

        [System.ComponentModel.DefaultValue(null)]
        public Dictionary<string, long> PrizeTypeAmountLand { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public int? TotalJuiceEarnedLand { get; set; }

        [System.ComponentModel.DefaultValue(null)]
        public Dictionary<string, long> PrizeTypeAmountChest { get; set; }
        public float LastSessionProgression { get; set; }
        public float CurrentMileStoneProgression { get; set; }
        public int TotalWheelsValue { get; set; }
        public int TotalWheelSpins { get; set; }
        public float MissionProgression { get; set; }
        public int MissionSessionDuration { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public bool? MissionCompleted { get; set; }
        public Dictionary<string, int> WheelDistribution { get; set; }
    }
}

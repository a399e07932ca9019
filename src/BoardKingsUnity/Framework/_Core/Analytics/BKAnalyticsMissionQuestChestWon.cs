/*
 * Builds the ChestWon analytics event from the current milestone and a string-keyed prize
 * dictionary, which is stored by reference.
 */
using System.Collections.Generic;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsMissionQuestChestWon : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsMissionQuestChestWon(int currentMileStone , Dictionary<string, long> prizeTypeAmountChest)
            :base("ChestWon")
        {
            CurrentMileStone = currentMileStone;
            PrizeTypeAmountChest = prizeTypeAmountChest;
        }

        public int CurrentMileStone { get; set; }
        public Dictionary<string, long> PrizeTypeAmountChest { get; set; }
        /// <summary>
        /// LandmarksWon and MissionWon are not set by the constructor, so they stay null unless a
        /// caller assigns them.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public bool? LandmarksWon { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public bool? MissionWon { get; set; }
    }
}

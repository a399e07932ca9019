/*
 * Quest data for upgrading one building. It adds a gem-payment flag, quick-recovery state, minimum
 * progress, a discounted price and a police flag to the base quest fields.
 */
using BoardKings.Economy;
using Newtonsoft.Json;

namespace BoardKings.Building
{
    public class BuildingUpgradeData : BaseQuestData
    {
        public bool UseGemsToUpgrade { get; set; }
        public long? QuickRecoveryStartedTimeStamp { get; set; }
        public int QuickRecoveryTargetLevel { get; set; }
        public int MinimumProgress { get; set; }
        public BKResource? DiscountedPrice { get; set; }
        public bool FakePoliceBuilding { get; set; }

        /// <summary>
        /// The building index, the gem flag and the quest type are run together, then the progress
        /// values follow after colons; index 3 with gems, minimum 0, target 10 and current 4 gives
        /// "3t", the type name, then ":0:10:4".
        /// </summary>
        public string GenerateUniqueString()
        {
            var s = string.Empty;
            s += BuildingIndexToUpgrade;
            s += UseGemsToUpgrade ? 't' : 'f';
            s += QuestType.ToString();
            s += ":" + MinimumProgress;
            s += ":" + TargetProgress;
            s += ":" + CurrentProgress;
            return s;
        }

        public BuildingUpgradeData Clone()
        {
            return new BuildingUpgradeData
            {
                Price = Price,
                BuildingIndexToUpgrade = BuildingIndexToUpgrade,
                CurrentProgress = CurrentProgress,
                MinimumProgress = MinimumProgress,
                QuestType = QuestType,
                TargetProgress = TargetProgress,
                UseGemsToUpgrade = UseGemsToUpgrade
            };
        }
    }
}

using System.ComponentModel;
using BoardKings.Building;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventLevelUp : BaseBKAnalyticsSessionEvent
    {
        public string LevelUpType { get; private set; }

        [DefaultValue(false)]
        public bool CompletedBoardLevel { get; private set; }

        public BKAnalyticsEventLevelUp(BuildingType upgradeBuildingType) : base("LevelUp")
        {
            LevelUpType levelUpType = GetLevelUpType(upgradeBuildingType);
            LevelUpType = levelUpType.ToString();
            CompletedBoardLevel = upgradeBuildingType == BuildingType.TownHall;
        }

        private LevelUpType GetLevelUpType(BuildingType upgradeBuildingType)
        {
            switch(upgradeBuildingType)
            {
                case BuildingType.Airport:
				    return Analytics.LevelUpType.Rolls;

			    case BuildingType.PiggyBank:
				    return Analytics.LevelUpType.Coins;

			    case BuildingType.Police:
				    return Analytics.LevelUpType.Police;

			    case BuildingType.TownHall:
				    return Analytics.LevelUpType.Gems;

			    default:
				    return Analytics.LevelUpType.None;
			}
		}
    }
}

/*
 * Pairs upgrade data with whether the request came from the quest menu; the data can be replaced
 * later, but the flag is fixed at construction.
 */
namespace BoardKings.Building
{
    public class BuildingUpgradeParams
    {
        public BuildingUpgradeParams(BuildingUpgradeData paramBuildingUpgradeData, bool paramIsFromQuestMenu)
        {
            ParamBuildingUpgradeData = paramBuildingUpgradeData;
            ParamIsFromQuestMenu = paramIsFromQuestMenu;
        }

        public BuildingUpgradeData ParamBuildingUpgradeData { get; set; }
        public bool ParamIsFromQuestMenu { get; private set; }
    }
}

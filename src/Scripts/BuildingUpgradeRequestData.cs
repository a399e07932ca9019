/*
 * Plain fields describing one upgrade request: origin, upgrade data, gems spent and displayed
 * price.
 */
namespace BoardKings.Building
{
    public class BuildingUpgradeRequestData
    {
        public bool IsFiredFromQuestMenu;
        public BuildingUpgradeData BuildingUpgradeData;
        public int NumberOfGemsUsed;
        public BoardKings.Economy.BKResource VisualPrice;
    }
}

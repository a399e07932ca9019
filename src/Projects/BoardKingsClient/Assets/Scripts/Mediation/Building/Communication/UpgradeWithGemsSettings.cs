/*
 * Data for gem upgrades: a dependency building type and level, plus
 * PricePrecentageToAllowUpgrades.
 */
namespace BoardKings.Building.Communication
{
	public class UpgradeWithGemsSettings
	{
		public BuildingType DependencyType { get; set; }

		public int DependencyLevel { get; set; }

		public float PricePrecentageToAllowUpgrades { get; set; }
	}
}

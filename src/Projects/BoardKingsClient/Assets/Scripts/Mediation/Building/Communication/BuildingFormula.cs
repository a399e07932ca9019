/*
 * Quick-recovery settings: duration in seconds per level and price per level.
 */
namespace BoardKings.Building.Communication
{
	using Economy;

	public class BuildingFormula
	{
		public int QuickRecoverySecondsPerLevel { get; set; }

		public BKResource QuickRecoveryPricePerLevel { get; set; }
	}
}

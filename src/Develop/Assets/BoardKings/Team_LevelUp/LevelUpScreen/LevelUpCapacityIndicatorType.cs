/*
 * Capacity indicator styles on level-up: none, a progress bar or a count.
 */
namespace BoardKings.GUI.LevelUp
{
	public enum LevelUpCapacityIndicatorType
	{
		None,
		ProgressBar,
		Count
	}
}

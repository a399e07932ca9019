/*
 * Picks the axis a dynamic scroll list scrolls along.
 */
namespace MideRel.UI.DynamicScrollList
{
	public enum ScrollAxisType
	{
		Vertical,
		Horizontal
	}
}

/*
 * Two inventory screens: ScreenOne is zero and ScreenTwo is one.
 */
namespace BoardKings.Inventory
{
	public enum InventoryScreenType
	{
		ScreenOne = 0,
		ScreenTwo
	}
}

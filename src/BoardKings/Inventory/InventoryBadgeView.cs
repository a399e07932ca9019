/*
 * Inventory badge view with no behavior beyond BaseBadgeView.
 */
using BoardKings.GUI.Base;

namespace BoardKings.Inventory
{
	public class InventoryBadgeView : BaseBadgeView
	{
	}
}

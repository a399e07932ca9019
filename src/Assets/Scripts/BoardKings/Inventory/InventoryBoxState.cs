/*
 * Four states an inventory box can take, numbered from Locked at zero.
 */
namespace BoardKings.Inventory
{
	public enum InventoryBoxStateType
	{
		Locked = 0,
		Unlocked,
		Used,
		Invisible

	}
}

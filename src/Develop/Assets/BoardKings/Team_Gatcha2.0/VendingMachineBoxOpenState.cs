/*
 * Box-opening states numbered 0 to 6, with None at 0.
 */
namespace BoardKings.Gatcha
{
	public enum VendingMachineBoxOpenStateType
	{
		None = 0,
		BoxFlyingToCamera = 1,
		ShowAvatarsAnimation = 2,
		CompleteSetAnimation = 3,
		IdleAnimation = 4,
		CloseAnimation = 5,
		InventoryAnimation = 6
	}
}

/*
 * Vending machine button states: normal, free or disabled.
 */
namespace BoardKings.Gatcha
{
	public enum VendingMachineButtonStateType
	{
		Normal,
		Free,
		Disabled
	}
}

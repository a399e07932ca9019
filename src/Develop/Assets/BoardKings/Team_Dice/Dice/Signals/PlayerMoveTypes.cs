/*
 * Player move kinds with fixed values: regular 0, energy-free 1, diceless 2.
 */
namespace BoardKings.Dice.Communication
{
	public enum PlayerMoveType
	{
		Regular = 0,
		EnergyFree = 1,
		Diceless = 2
	}
}

/*
 * Four player animation states, from Static at zero through Card at three.
 */
namespace BoardKings.Player
{
	public enum PlayerAnimationState
	{
		Static,
		IdleImmediate,
		Idle,
		Card
	}
}

/*
 * Board kinds: a regular board or a transition board.
 */
namespace BoardKings.Board
{
	public enum BoardType
	{
		Regular,
		Transition
	}
}

/*
 * Animation state type the destroy view waits on before it finishes the game.
 */
using BoardKings.MiniGames.BaseDropMiniGame;

namespace BoardKings.MiniGames.Destroy
{
	public class MiniGameStateMachineDisappear : BaseMiniGameStateMachine { }
}

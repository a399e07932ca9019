/*
 * Animation state type with no members beyond those of BasicAnimationState.
 */
using BoardKings.Utils.Animation;

namespace BoardKings.MiniGames.BaseDropMiniGame
{
	public class BaseMiniGameStateMachine : BasicAnimationState { }
}

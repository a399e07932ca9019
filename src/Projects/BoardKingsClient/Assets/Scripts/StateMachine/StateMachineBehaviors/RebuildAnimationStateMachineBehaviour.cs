/*
 * Empty subclass of BasicAnimationState that adds no behaviour of its own.
 */
namespace BoardKings.Building
{
	using BoardKings.Utils.Animation;

	public class RebuildAnimationStateMachineBehaviour : BasicAnimationState
	{
	}
}

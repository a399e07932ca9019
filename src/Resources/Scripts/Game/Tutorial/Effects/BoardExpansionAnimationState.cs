/*
 * Animator state behaviour type that TutorialBoardExpansionController looks up to hook the
 * expansion state's enter and exit.
 */
using BoardKings.Utils.Animation;

namespace BoardKings.Tutorial.Effects
{
	public class BoardExpansionAnimationState : BasicAnimationState
    {
	}
}

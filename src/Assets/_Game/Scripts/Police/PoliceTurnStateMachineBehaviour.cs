using BoardKings.Utils.Animation;

namespace BoardKings.Police
{
    /// <summary>
    /// Animator state behaviour that PoliceView looks up to hook the turn animation's exit.
    /// </summary>
    public class PoliceTurnStateMachineBehaviour : BasicAnimationState
    {
    }
}

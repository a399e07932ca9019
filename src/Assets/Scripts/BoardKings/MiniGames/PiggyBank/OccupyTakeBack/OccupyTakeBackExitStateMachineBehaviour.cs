/*
 * Animator state behaviour whose exit the take-back view waits on; it adds nothing to its base.
 */
using BoardKings.Utils.Animation;
using UnityEngine;

namespace BoardKings.Minigames.Occupy.TakeBack
{
    public class OccupyTakeBackExitStateMachineBehaviour : BasicAnimationState
    {
        
    }
}

/*
 * Declares an animator state type that inherits all its behavior unchanged from
 * BasicAnimationState.
 */
using BoardKings.Utils.Animation;
using UnityEngine;

namespace BoardKings.GUI.TrainPanel.Animations
{
    public class TrainUIOpenedStateMachineBehaviour : BasicAnimationState
    {
    }
}

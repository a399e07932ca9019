/*
 * Reports an Animator state's progress and end through signals. Each update dispatches the time
 * since OnStateEnter divided by the state's length, clamped to the range 0 to 1. OnAnimationEnd
 * fires on exit. The intro and outro subclasses add nothing and give two distinct types of this
 * behaviour.
 */
using strange.extensions.signal.impl;

using UnityEngine;

namespace BoardKings.EngageButton.Animations
{
    public abstract class EngageButtonSwitchVisualBaseStateMachineBehaviour : StateMachineBehaviour
    {
        public readonly Signal OnAnimationEnd = new Signal();
        public readonly Signal<float> OnAnimationProgress = new Signal<float>();

        private float _elapsedTime;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Reset on every entry so that re-entering the state reports progress from 0 again.
            _elapsedTime = 0;
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);

            _elapsedTime += Time.deltaTime;
            // For example, a 0.5 s state with 0.25 s elapsed reports 0.5, and anything past its
            // length reports 1.
            float t = Mathf.Clamp01(_elapsedTime / stateInfo.length);
            OnAnimationProgress.Dispatch(t);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            OnAnimationEnd.Dispatch();
        }
    }
}

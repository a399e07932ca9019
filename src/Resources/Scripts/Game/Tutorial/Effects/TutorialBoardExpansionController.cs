/*
 * Plays the board expansion animation on its own GameObject and reports three moments through
 * signals: state enter, a timed board switch, and state exit. The object is switched on to play
 * and switched off again right after the end signal is dispatched.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.signal.impl;

namespace BoardKings.Tutorial.Effects
{
	public class TutorialBoardExpansionController : MonoBehaviour
    {
        private const string ANIMATION_BOARD_EXPANSION_STATE = "BoardExpansion";
		
		[SerializeField] private Animator _expansionAnimator;
		
		[SerializeField] private float _boardSwitchTime;
		
        public readonly Signal AnimationStarted = new Signal();
        public readonly Signal AnimationBoardSwitch = new Signal();
        public readonly Signal AnimationEnded = new Signal();

        public void StartAnimation()
        {
            // Activation comes first because StartCoroutine and Animator.Play need an active
            // GameObject.
            gameObject.SetActive(true);
            
            BoardExpansionAnimationState startingAnimationState = _expansionAnimator.GetBehaviour<BoardExpansionAnimationState>();
            // AddOnce listeners remove themselves after firing, so repeated StartAnimation calls
            // do not stack handlers.
            startingAnimationState.EnterSignal.AddOnce(
                (animator, state, layer) =>
                {
                    AnimationStarted.Dispatch();
                });

            startingAnimationState.ExitSignal.AddOnce(
                (animator, state, layer) =>
                {
                    OnAnimationEnded();
                });
            
            _expansionAnimator.Play(ANIMATION_BOARD_EXPANSION_STATE);

            StartCoroutine(DelayedBoardSwitchEvent());
        }

        private void OnAnimationEnded()
        {
            AnimationEnded.Dispatch();
            
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Timed apart from the animator. Deactivating the object in OnAnimationEnded stops this
        /// coroutine, so the switch signal fires only if _boardSwitchTime elapses before the state
        /// exits.
        /// </summary>
        private IEnumerator DelayedBoardSwitchEvent()
        {
            yield return new WaitForSeconds(_boardSwitchTime);
            
            AnimationBoardSwitch.Dispatch();
        }
    }
}

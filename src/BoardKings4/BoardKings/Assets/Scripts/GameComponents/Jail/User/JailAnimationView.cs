/*
 * A pooled view that shows or hides the jail at a world position by firing animator triggers. It
 * waits for the matching state machine behaviour's exit signal before running completion
 * callbacks. Finishing the exit animation deactivates the GameObject. _isShowing records the
 * requested state and is cleared whenever the pool instantiates or destroys the item.
 */
using System;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using BoardKings.GameCamera;
using BoardKings.Jail.Animations;
using BoardKings.Utils.Animation;

namespace BoardKings.Jail
{
    public class JailAnimationView : View, IFastPoolItem
    {
        /// <summary>
        /// The trigger names must match the Animator controller's parameters exactly.
        /// </summary>
        private const string JAIL_ENTER_TRIGGER_HANDLE = "JailEnter";
        private const string JAIL_EXIT_TRIGGER_HANDLE = "JailExit";

        #region Members

        [SerializeField] private Animator _jailAnimator;
        [SerializeField] private CameraShakeData[] _actionShakes;
        #endregion

        #region ViewMembers
        private bool _isShowing;
        #endregion
        
        #region Public Properties
        public CameraShakeData[] ActionShakes
        {
            get
            {
                return _actionShakes;
            }
        }

        public Boolean IsJailShowing
        {
            get { return _isShowing; }
        }
        #endregion

        #region Public Methods

        public void SetPosition(Vector3 position)
        {
            this.transform.position = position;
        }

        /// <summary>
        /// Showing when the jail is already shown skips the animation and only invokes onEnd.
        /// Hiding always plays the exit animation, even if the jail is not currently shown.
        /// </summary>
        public void ToggleJail(Vector3 position, bool isShowJail, bool skipAnimation = false, Action onEnd = null)
        {
            this.transform.position = position;
            if (isShowJail)
            {
                if (!IsJailShowing)
                {
                    // The object is activated first so that its Animator can run the enter state.
                    gameObject.SetActive(true);
                    Action callback = () =>
                                          {
                                              OnJailEnterComplete();
                                              onEnd.SafeInvoke();
                                          };
                    HandleJailAnimation<JailEnterAnimationCompleteStateMachineBehaviour>(JAIL_ENTER_TRIGGER_HANDLE, callback, skipAnimation);
                }
                else
                {
                    onEnd.SafeInvoke();
                }
            }
            else
            {
                Action callback = () =>
                                      {
                                          OnJailExitComplete();
                                          onEnd.SafeInvoke();
                                      };
                
                HandleJailAnimation<JailExitAnimationCompleteStateMachineBehaviour>(JAIL_EXIT_TRIGGER_HANDLE, callback, skipAnimation);
            }

            // The state is updated immediately rather than when the animation ends, so a second
            // call made during the animation sees the new state.
            _isShowing = isShowJail;
        }

        #endregion
        
        #region Private Methods
        /// <summary>
        /// Takes the first behaviour of type T on the animator and subscribes once to its exit.
        /// With skipAnimation the callback runs synchronously, so a hide deactivates the object
        /// before ToggleJail returns.
        /// </summary>
        private void HandleJailAnimation<T>(string triggerHandle, Action callbackFunction, bool skipAnimation)
            where T : BasicAnimationState
        {
            if (!skipAnimation)
            {
                _jailAnimator.SetTrigger(triggerHandle);
                T behaviour = _jailAnimator.GetBehaviour<T>();
                behaviour.ExitSignal.AddOnce((animator, state, layer) => { callbackFunction(); });
            }
            else
            {
                callbackFunction();
            }
        }
        #endregion
        #region Animation Callbacks

        public void OnJailEnterComplete()
        {
        }

        public void OnJailExitComplete()
        {
            gameObject.SetActive(false);
        }

        #endregion

        #region IFastPoolItem
        public void OnFastInstantiate()
        {
            _isShowing = false;
        }

        public void OnFastDestroy()
        {
            _isShowing = false;
        }
        #endregion
    }
}

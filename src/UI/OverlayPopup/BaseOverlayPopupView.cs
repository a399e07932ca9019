using BoardKings.Utils.Animation;
using strange.extensions.signal.impl;
using UnityEngine;
using Animator = UnityEngine.Animator;

namespace BoardKings.GUI.OverlayPopup
{
    /// <summary>
    /// Base class for all overlay popup views.
    /// </summary>
    public abstract class BaseOverlayPopupView : global::strange.extensions.mediation.impl.View
    {
        /// <summary>
        /// Animation state name for show animation.
        /// </summary>
        private const string SHOW_ANIMATION = "Show";
        
        /// <summary>
        /// Animation state name for hide animation.
        /// </summary>
        private const string HIDE_ANIMATION = "Hide";
        
        /// <summary>
        /// RootObject container for popup objects.
        /// </summary>
        [SerializeField]
        private GameObject _rootObject;

        /// <summary>
        /// Animator for show and hide animation.
        /// </summary>
        [SerializeField]
        private Animator _showHideAnimator;

        /// <summary>
        /// Indicate whether will use exit animation when registering back button.
        /// </summary>
        [SerializeField]
        private bool _backForExit;

        /// <summary>
        /// Flag that will auto hide after show is completed.
        /// </summary>
        private bool _hideAfterShow;
        
        /// <summary>
        /// Signal to be dispatched when animation completes.
        /// </summary>
        public readonly Signal AnimationComplete = new Signal();
        
        /// <summary>
        /// Signal to be dispatched when showing animation completes.
        /// </summary>
        public readonly Signal ShowAnimationComplete  = new Signal();

        /// <summary>
        /// Signal to be dispatched when dialog is shown.
        /// </summary>
        public readonly Signal PlaySignal = new Signal();
        
        /// <summary>
        /// Signal to be dispatched when dialog is hidden.
        /// </summary>
        public readonly Signal HideSignal = new Signal();
        
        /// <summary>
        /// Show animation state ID cached from animations name. 
        /// </summary>
        private readonly int SHOW_ANIMATION_STATE = Animator.StringToHash(SHOW_ANIMATION);
                
        /// <summary>
        /// Hide animation state ID cached from animations name. 
        /// </summary>
        private readonly int HIDE_ANIMATION_STATE = Animator.StringToHash(HIDE_ANIMATION);
        
        protected GameObject RootObject
        {
            get { return _rootObject; }
        }
        
        public bool BackForExit
        {
            get { return _backForExit; }
        }

        /// <summary>
        /// PopUp Awake Lifecycle call.
        /// </summary>
        protected override void Awake()
        {
            _rootObject.SetActive(false);
        }

        /// <summary>
        /// Plays the show animation.
        /// </summary>
        public virtual void Play()
        {
            _hideAfterShow = false;
            _rootObject.SetActive(true);
            _showHideAnimator.Play(SHOW_ANIMATION);
            
            var showAnimationState = _showHideAnimator.GetBehaviour<BasicAnimationState>();
            showAnimationState.GetExitPromise(SHOW_ANIMATION_STATE).Then(() =>
            {
                OnShowAnimationEnded();
            });
            
            PlaySignal.Dispatch();
        }

        /// <summary>
        /// Forces the overlay popup view to auto-hide after the show animation is complete.
        /// </summary>
        public void ScheduleHideAfterShow()
        {
            _hideAfterShow = true;
        }

        /// <summary>
        /// Hide the OverlayPopup.
        /// </summary>
        public virtual void Hide()
        {
            bool isInShowAnimation = _showHideAnimator.GetCurrentAnimatorStateInfo(0).IsName(SHOW_ANIMATION);
            
            if (isInShowAnimation)
            {
                // Can't interrupt the show animation to play the hide one.
                _hideAfterShow = true;
                return;
            }

            _showHideAnimator.Play(HIDE_ANIMATION);
            var hideAnimationState = _showHideAnimator.GetBehaviour<BasicAnimationState>(); 
            hideAnimationState.GetExitPromise(HIDE_ANIMATION_STATE).Then(() => { OnHideAnimationEnded(); });
            OnHideAnimationStarted();
            
            HideSignal.Dispatch();
        }
        
        /// <summary>
        /// Called when hide animation starts.
        /// </summary>
        protected virtual void OnHideAnimationStarted()
        {
            // no-op
        }

        /// <summary>
        /// Called when hide animation ends.
        /// </summary>
        protected virtual void OnHideAnimationEnded()
        {
            _rootObject.SetActive(false);
            AnimationComplete.Dispatch();
        }

        /// <summary>
        /// Called when show animation ends.
        /// </summary>
        protected virtual void OnShowAnimationEnded()
        {
            ShowAnimationComplete.Dispatch();
            
            if (_hideAfterShow)
            {
                Hide();
            }
        }
    }
}

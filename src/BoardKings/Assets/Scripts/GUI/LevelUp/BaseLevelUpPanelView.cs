/*
 * Drives a level-up panel's show and hide through an Animator. The root starts inactive, and Play
 * activates it and starts the Show state. Hide starts the Hide state; when the
 * BasicAnimationState's ExitSignal fires, it deactivates the root and raises
 * LevelUpAnimationComplete.
 */
using BoardKings.Utils.Animation;
using UnityEngine;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.LevelUp
{
    public abstract class BaseLevelUpPanelView : OverlayPopup.BaseOverlayPopupView
    {
        private const string SHOW_ANIMATION = "Show";
        private const string HIDE_ANIMATION = "Hide";

        [SerializeField]
        private GameObject _rootObject;
        [SerializeField]
        private Animator _showHideAnimator;

        public readonly Signal LevelUpAnimationComplete = new Signal();

        protected override void Awake()
        {
            _rootObject.SetActive(false);
        }

        public virtual void Play()
        {
            _rootObject.SetActive(true);
            _showHideAnimator.Play(SHOW_ANIMATION);
        }
        public void Hide()
        {
            // A Hide request arriving while layer 0 is still in the Show state is dropped, not
            // queued.
            bool isShowAnimation = _showHideAnimator.GetCurrentAnimatorStateInfo(0).IsName(SHOW_ANIMATION);
            if (isShowAnimation)
                return;

            _showHideAnimator.Play(HIDE_ANIMATION);

            var sceneReader = _showHideAnimator.GetBehaviour<BasicAnimationState>();
            // AddOnce, so each accepted Hide call attaches a single one-shot exit handler.
            sceneReader.ExitSignal.AddOnce((animator, state, layer) =>
            {
                _rootObject.SetActive(false);
                LevelUpAnimationComplete.Dispatch();
            });

            OnHideAnimationStarted();
        }
    }
}

/*
 * Base view for a bonus panel that opens and closes through Animator triggers while fading a
 * backdrop overlay with DOTween. ShowHidePanel ignores requests while the panel is unavailable or
 * already in the requested state. Otherwise it activates the GameObject and starts the overlay
 * fade. It then fires the trigger at once when opening, or after _initialItemApperanceDelay
 * through the delayed dispatcher when closing. When closing, the GameObject is deactivated as the
 * closed state's behaviour signals exit. Subclasses set availability, the button-area height and
 * _delayedDispatcher, which must be assigned before any close request.
 */
#region Using Directives


using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.DelayDispatch;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

using strange.extensions.signal.impl;

#endregion

namespace BoardKings.EngageButton
{
    public abstract class BaseBonusesPanelView : strange.extensions.mediation.impl.View
    {
        #region Animation

        /// <summary>
        /// Hashed once, so triggers are set by integer id instead of by string each time.
        /// </summary>
        private static readonly int AnimatorOpenParam = Animator.StringToHash("Open");
        private static readonly int AnimatorCloseParam = Animator.StringToHash("Close");

        #endregion

        #region Inspector

        [SerializeField]
        private RectTransform _topExtension = null;

        [SerializeField]
        private float _topOffsetFromContent;

        [SerializeField]
        protected RectTransform _listHolder = null;

        [SerializeField]
        private RectTransform _contentHolder = null;

        [SerializeField]
        private Animator _animator = null;

        [SerializeField]
        private Image _overlayImage = null;

        [SerializeField]
        private float _overlayAlpha;

        [SerializeField]
        protected float _overlayFadeDuration;

        [SerializeField]
        protected float _initialItemApperanceDelay = 0.1f;

        #endregion

        #region Public Interface

        public readonly Signal<bool> PanelVisibilityChanging = new Signal<bool>();
        public readonly Signal OnOutsidePressedSignal = new Signal();

        #endregion

        #region State 

        private bool _panelAvailable = false;
        protected bool _isPanelVisible = false;
        
        protected IDelayedDispatcher _delayedDispatcher;

        #endregion

        public bool IsPanelAvailable
        {
            get
            {
                return this._panelAvailable;
            }
        }

        public bool IsPanelVisible
        {
            get
            {
                return this._isPanelVisible;
            }
        }

        /// <summary>
        /// Returns false when nothing changed and true when an open or close was started;
        /// _isPanelVisible flips immediately, before any animation finishes.
        /// </summary>
        public virtual bool ShowHidePanel(bool show)
        {
            if (!this._panelAvailable || this._isPanelVisible == show)
            {
                return false;
            }

            this._isPanelVisible = show;
            var animationTrigger = show ? AnimatorOpenParam : AnimatorCloseParam;

            GameObjectUtils.SafeSetActive(this.gameObject, true);
            this.AnimateShowHideOverlay(show);

            if (!show)
            {
                // When closing, the trigger and the visibility signal wait
                // _initialItemApperanceDelay seconds, while the overlay fade has already begun.
                this._delayedDispatcher.Dispatch(() =>
                {
                    this.PlayShowHidePanelAnimation(show, animationTrigger);
                }, this._initialItemApperanceDelay);
            }
            else
            {
                this.PlayShowHidePanelAnimation(show, animationTrigger);
            }

            return true;
        }

        /// <summary>
        /// Marking the panel unavailable also deactivates it at once without animation; marking it
        /// available does not show it.
        /// </summary>
        protected void SetPanelAvailable(bool isAvailable)
        {
            this._panelAvailable = isAvailable;

            if (!isAvailable)
            {
                GameObjectUtils.SafeSetActive(this.gameObject, false);
            }
        }

        protected void SetButtonAreaHeight(float height)
        {
            var prevSize = this._contentHolder.sizeDelta;
            this._contentHolder.sizeDelta = new Vector2(prevSize.x, height);
            // The top extension sits height minus _topOffsetFromContent above its anchor; for
            // example, height 300 with offset 20 puts it at y 280.
            this._topExtension.anchoredPosition = new Vector2(0, height - this._topOffsetFromContent);
        }

        private void AnimateShowHideOverlay(bool show)
        {
            float targetAlpha = show ? this._overlayAlpha : 0;
            this._overlayImage.DOFade(targetAlpha, this._overlayFadeDuration);
        }

        private void PlayShowHidePanelAnimation(bool show, int animationTrigger)
        {
            if (!show)
            {
                // AddOnce limits the deactivation to the next exit of the closed-state behaviour,
                // and it is registered before the trigger is set.
                this._animator.GetBehaviour<BasicClosedAnimationState>().ExitSignal.AddOnce((unused, unused2, unused3) => 
                {
                    GameObjectUtils.SafeSetActive(this.gameObject, false);
                });
            }

            this._animator.SetTrigger(animationTrigger);
            // Dispatched when the trigger is set, not when the animation ends.
            this.PanelVisibilityChanging.Dispatch(show);
        }

        public void PressedOutside()
        {
            this.OnOutsidePressedSignal.Dispatch();
        }
    }
}

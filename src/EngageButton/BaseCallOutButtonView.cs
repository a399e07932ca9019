/*
 * Base view for a call-out button whose visibility is driven by an Animator bool and whose parent
 * Animator's state changes become two signals. Initialize must be called before the signals can
 * fire, and it hooks the parent's state behaviour. Leaving the enter state dispatches
 * OnParentAppeared. Entering the exit state or the free-enter state dispatches
 * OnParentDisappearing.
 */
#region Using Directives

using BoardKings.Utils.Animation;

using UnityEngine;
using UnityEngine.UI;

using strange.extensions.signal.impl;

#endregion

namespace BoardKings.EngageButton
{
    public abstract class BaseCallOutButtonView : strange.extensions.mediation.impl.View
    {
        #region Animation

        protected static readonly int VisibleHash = Animator.StringToHash("Visible");
        protected static readonly int EnterStateHash = Animator.StringToHash("BTN_Enter");
        protected static readonly int ExitStateHash = Animator.StringToHash("BTN_Exit");
        protected static readonly int EnterFreeHash = Animator.StringToHash("BTN_Enter_Free");

        #endregion

        #region Inspector

        [SerializeField]
        protected Animator _animator = null;

        [SerializeField]
        protected Animator _parentAnimator = null;

        [SerializeField]
        private Image _colorable = null;

        #endregion

        #region State

        public Signal OnParentAppeared = new Signal();
        public Signal OnParentDisappearing = new Signal();

        #endregion

        /// <summary>
        /// Each call adds another pair of listeners, so calling it twice makes each signal fire
        /// twice per state change.
        /// </summary>
        public void Initialize()
        {
            // Appeared fires on exit from BTN_Enter, that is, once the enter animation is over
            // rather than when it starts.
            this._parentAnimator.GetBehaviour<BasicAnimationState>().ExitSignal.AddListener((unused1, state, unused3) =>
            {
                if (state.shortNameHash == EnterStateHash)
                {
                    this.OnParentAppeared.Dispatch();
                }
            });

            this._parentAnimator.GetBehaviour<BasicAnimationState>().EnterSignal.AddListener((unused1, state, unused3) =>
            {
                if (state.shortNameHash == ExitStateHash || state.shortNameHash == EnterFreeHash)
                {
                    this.OnParentDisappearing.Dispatch();
                }
            });
        }

        public void SetVisibility(bool visible)
        {
            this._animator.SetBool(VisibleHash, visible);
        }

        protected void ConfigureColor(string htmlColorString)
        {
            Color color;
            // A string that does not parse leaves the current color unchanged.
            if (ColorUtility.TryParseHtmlString(htmlColorString, out color))
            {
                this._colorable.color = color;
            }
        }
    }
}

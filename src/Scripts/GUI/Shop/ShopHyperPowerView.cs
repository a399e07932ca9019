/*
 * Animates a tappable hyper power banner between closed and expanded states and fills its info
 * texts. A tap flips the state. Each state plays a clip, and a coroutine on a helper object moves
 * on once the clip's length has elapsed: expanding leads to opened, opened closes itself after a
 * further delay, and closing leads to closed. While closed, a blink clip repeats on its own
 * animation layer. Pending delayed calls are tracked by token so any state change can cancel them.
 */
namespace BoardKings.GUI.Shop
{
    using System;
    using System.Collections;
    using BoardKings.Utils;
    using BoardKings.Utils.DelayDispatch;
    using MideRel.Extensions;
    using MideRel.Utils;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class ShopHyperPowerView : strange.extensions.mediation.impl.View, IPointerClickHandler
    {
        [SerializeField]
        private Animation _animation;

        [SerializeField]
        private Image _hitArea;

        [Header("Info")]
        [SerializeField]
        private Text _durationText;

        [SerializeField]
        private Text _capacityText;

        [SerializeField]
        private Text _regenerationOldText;

        [SerializeField]
        private Text _regenerationText;

        /// <summary>
        /// Tokens of pending delayed dispatches; null or empty means nothing is pending.
        /// </summary>
        private string _blinkToken;
        private string _blinkFinishToken;
        private string _autoCloseToken;
        private const float BLINK_DELAY_TIME = 3f;

        private HyperAnimationState _state;
        private IDelayedDispatcher _delayedDispatcher = new DelayedDispatcher();
        /// <summary>
        /// The running clip-wait coroutine. It is stopped before another starts so that an older
        /// completion callback cannot change the state.
        /// </summary>
        private Coroutine _currentPlayingCoroutine;

        private const string IDLE_CLOSED_ANIMATION_NAME = "HyperPowerIdle";
        private const string CLOSE_ANIMATION_NAME = "HyperPowerClose";
        private const string OPEN_ANIMATION_NAME = "HyperPowerExpand";
        private const string IDLE_OPENED_ANIMATION_NAME = "HyperPowerOpenedIdle";
        private const string BLINK_ANIMATION_NAME = "HyperPowerBlink";

        private const string REGENERATION_ROLLS_FORMAT = "{0} FREE ROLLS";
        private const string CAPACITY_ROLLS_FORMAT = "{0}% BIGGER";

        /// <summary>
        /// Seconds the opened banner waits, counted after its idle clip length, before it starts
        /// closing.
        /// </summary>
        private const float AUTO_CLOSE_DELAY = 5f;

        public enum HyperAnimationState
        {
            Closed,
            Closing,
            Opened,
            Openning
        }

        /// <summary>
        /// Blink goes on layer 1 and every other clip on layer 0, so playing the blink does not
        /// stop the idle clip. Forcing Closed restarts the idle clip and the blink loop even though
        /// the state already reads Closed.
        /// </summary>
        public void Initialize(bool isAvailable)
        {
            if (!isAvailable)
            {
                gameObject.SafeSetActive(false);
                return;
            }

            gameObject.SafeSetActive(true);

            foreach (AnimationState animationState in _animation)
            {
                animationState.layer = animationState.name == BLINK_ANIMATION_NAME ? 1 : 0;
            }

            SetAnimationState(HyperAnimationState.Closed, true);
        }

        public void ResetButton()
        {
            SetAnimationState(HyperAnimationState.Closed, true);
        }

        /// <summary>
        /// For example, 135 minutes gives 2 hours and 15 minutes, a TimeSpan of 2:15:00 passed to
        /// ToTimeFormat.
        /// </summary>
        public void SetHyperDuration(int durationInMinutes)
        {
            var hours = (int)Mathf.Floor(durationInMinutes / 60);
            var minutes = durationInMinutes - 60 * hours;
            var timeSpan = new TimeSpan(hours, minutes, 0);

            _durationText.text = timeSpan.ToTimeFormat();
        }

        public void SetHyperCapacity(int capacity) { _capacityText.text = string.Format(CAPACITY_ROLLS_FORMAT, capacity); }
        /// <summary>
        /// The new amount goes into the format text; the old one is shown as a bare number.
        /// </summary>
        public void SetHyperRegeneration(int oldRegeneration, int regeneration)
        {
            _regenerationText.text = string.Format(REGENERATION_ROLLS_FORMAT, regeneration);
            _regenerationOldText.text = oldRegeneration.ToString();
        }


        /// <summary>
        /// Waits BLINK_DELAY_TIME, plays the blink, then reschedules itself after the blink clip
        /// length. It therefore loops every 3 seconds plus clip length until CancelIdleAnimations
        /// stops it. Each token is cleared when its call fires, so a later cancel does not target a
        /// call that already ran.
        /// </summary>
        private void PlayBlink()
        {
            _blinkFinishToken = null;
            _blinkToken = _delayedDispatcher.Dispatch(() =>
            {
                _blinkToken = null;
                _animation.Play(BLINK_ANIMATION_NAME);

                var blinkDuration = GetClipDuration(BLINK_ANIMATION_NAME);
                _blinkFinishToken = _delayedDispatcher.Dispatch(PlayBlink, blinkDuration);
            }, BLINK_DELAY_TIME);

        }

        #region Buttons

        /// <summary>
        /// A tap mid-animation reverses it: an expanding banner starts closing, and a closing one
        /// starts expanding.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            switch (_state)
            {
                case HyperAnimationState.Closed:
                case HyperAnimationState.Closing:
                    SetAnimationState(HyperAnimationState.Openning);
                    break;
                case HyperAnimationState.Opened:
                case HyperAnimationState.Openning:
                    SetAnimationState(HyperAnimationState.Closing);
                    break;
            }
        }

        #endregion

        #region Animations

        /// <summary>
        /// Setting the current state again is ignored unless forced. The hit area is switched off
        /// for every state and switched back on only in the resting states Closed and Opened.
        /// </summary>
        private void SetAnimationState(HyperAnimationState newState, bool force = false)
        {
            if (_state == newState && !force) { return; }

            CancelIdleAnimations();
            CancelAutoClose();

            _state = newState;
            _hitArea.enabled = false;

            CancelIdleAnimations();
            CancelAutoClose();

            switch (_state)
            {
                case HyperAnimationState.Closed:
                    _hitArea.enabled = true;

                    PlayClip(IDLE_CLOSED_ANIMATION_NAME);
                    PlayBlink();

                    break;
                case HyperAnimationState.Closing:
                    PlayClip(CLOSE_ANIMATION_NAME, () => SetAnimationState(HyperAnimationState.Closed));
                    break;

                // The opened idle clip's completion starts the auto-close timer, so the banner
                // closes after the clip length plus AUTO_CLOSE_DELAY.
                case HyperAnimationState.Opened:
                    _hitArea.enabled = true;
                    PlayClip(IDLE_OPENED_ANIMATION_NAME, StartAutoClosing);

                    break;
                case HyperAnimationState.Openning:
                    PlayClip(OPEN_ANIMATION_NAME, () => SetAnimationState(HyperAnimationState.Opened));
                    break;
            }
        }

        private void StartAutoClosing()
        {
            _autoCloseToken = _delayedDispatcher.Dispatch(() =>
            {
                SetAnimationState(HyperAnimationState.Closing);
            }, AUTO_CLOSE_DELAY);
        }

        /// <summary>
        /// OnComplete runs once the clip's length in seconds has elapsed; it is driven by time, not
        /// by an animation event.
        /// </summary>
        private void PlayClip(string animName, Action OnComplete = null)
        {
            if (_currentPlayingCoroutine != null)
            {
                JBMonoHelper.HelperGameObject.StopCoroutine(_currentPlayingCoroutine);
            }

            var duration = GetClipDuration(animName);

            _animation.Play(animName);
            _currentPlayingCoroutine = JBMonoHelper.HelperGameObject.StartCoroutine(PlayClipRoutine(duration, OnComplete));
        }

        private IEnumerator PlayClipRoutine(float duration, Action OnComplete = null)
        {
            yield return new WaitForSeconds(duration);

            _currentPlayingCoroutine = null;

            OnComplete.SafeInvoke();
        }

        private float GetClipDuration(string clipName)
        {
            return _animation[clipName].length;
        }

        #endregion

        private void CancelIdleAnimations()
        {
            if (!_blinkToken.IsNullOrEmpty())
            {
                _delayedDispatcher.Cancel(_blinkToken);
            }

            if (!_blinkFinishToken.IsNullOrEmpty())
            {
                _delayedDispatcher.Cancel(_blinkFinishToken);
            }
        }

        private void CancelAutoClose()
        {
            if (!_autoCloseToken.IsNullOrEmpty())
            {
                _delayedDispatcher.Cancel(_autoCloseToken);
            }
        }

        /// <summary>
        /// The coroutine runs on the helper object, so destroying this view would not stop it. It
        /// is stopped here, along with the pending delayed calls, so no callback reaches the
        /// destroyed view.
        /// </summary>
        protected override void OnDestroy()
        {
            CancelIdleAnimations();
            CancelAutoClose();

            if (_currentPlayingCoroutine != null)
            {
                JBMonoHelper.HelperGameObject.StopCoroutine(_currentPlayingCoroutine);
                _currentPlayingCoroutine = null;
            }

            base.OnDestroy();
        }
    }
}

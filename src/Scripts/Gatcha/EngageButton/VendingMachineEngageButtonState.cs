/*
 * Drives the engage button while the vending machine is active. On enter it shows the view with an
 * "Insert" bar and subscribes to the view's press and release events. OnUpdate raises OnPress
 * while the button is held, off cooldown, past the entrance and interactable. This gives
 * hold-to-repeat: the first insert fires at once, the next waits the longer first cooldown, and
 * later ones use the short cooldown. Releasing resets the cooldown to zero.
 */
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Gatcha.EngageButton
{
    public class VendingMachineEngageButtonState : BoardKings.EngageButton.BaseEngageButtonState
    {
        public const float FIRST_GEM_INSERT_BUTTON_COOLDOWN = 1f;
        public const float ADDITIONAL_GEM_INSERT_BUTTON_COOLDOWN = 0.2f;
        public const string BUTTON_BAR_TEXT = "Insert";

        private BoardKings.EngageButton.EngageButtonView _view;
        private bool _isEntranceAnimationComplete;
        private float _currentPressCooldown;

        public event System.Action OnPress;

        /// <summary>
        /// True while Time.time &lt; LastPressTime + _currentPressCooldown; with a cooldown of 0
        /// this is never true, so the next held frame fires.
        /// </summary>
        public bool IsOnCooldown => Time.time - _currentPressCooldown < LastPressTime;
        public float LastPressTime { get; private set; }

        /// <summary>
        /// Set by press and release so that the insert after the first one in a hold waits the
        /// longer cooldown.
        /// </summary>
        private bool isFirstGem = false;

        private bool _isInteractive;
        /// <summary>
        /// The value is kept even when no view is attached and is pushed to the view whenever one
        /// is present, including when the entrance completes.
        /// </summary>
        public bool IsInteractable
        {
            get
            {
                return _isInteractive;
            }
            set
            {
                _isInteractive = value;
                if (_view != null)
                {
                    _view.IsInteractable = _isInteractive;
                }
            }
        }

        public override void OnEnter(BoardKings.EngageButton.IEngageButton engageButton, BoardKings.EngageButton.EngageButtonView engageButtonView, BoardKings.EngageButton.IEngageButtonState previousState)
        {
            base.OnEnter(engageButton, engageButtonView, previousState);
            _isEntranceAnimationComplete = false;
            _view = engageButtonView;

            // The view stays non-interactable until the entrance step below copies the stored
            // interactable flag onto it.
            _view.IsInteractable = false;
            _view.IsVisible = true;

            BoardKings.EngageButton.EngageButtonBarData barData = new BoardKings.EngageButton.EngageButtonBarData(BUTTON_BAR_TEXT);
            _view.SetBarData(barData);
            _view.IsBarVisible = true;

            _view.OnPress += OnPressCallback;
            _view.OnRelease += OnReleaseCallback;

            System.Action entranceAnimationCompleted = () =>
            {
                _isEntranceAnimationComplete = true;
                if (_view != null)
                {
                    _view.IsInteractable = _isInteractive;
                }
            };
            // The completion action runs immediately, so the entrance counts as complete as soon
            // as OnEnter returns.
            entranceAnimationCompleted();
        }


        /// <summary>
        /// Unsubscribes and drops the view, so OnUpdate, which reads _view without a null check,
        /// must only run between OnEnter and OnExit.
        /// </summary>
        public override void OnExit(BoardKings.EngageButton.IEngageButtonState nextState)
        {
            base.OnExit(nextState);
            _view.IsVisible = true;
            _view.OnPress -= OnPressCallback;
            _view.OnRelease -= OnReleaseCallback;
            _view = null;
        }

        public override void OnUpdate()
        {
            if (_view.IsPressed &&
                (!IsOnCooldown) &&
                _isEntranceAnimationComplete &&
                IsInteractable)
            {
                CallPressCallback();
            }
        }

        private void CallPressCallback()
        {
            // Example: pressing at t=5 fires at 5 and sets the cooldown to 1, so the next fire is
            // at 6; that one sets 0.2, so fires follow at 6.2, 6.4 and so on until release.
            _currentPressCooldown = isFirstGem ? FIRST_GEM_INSERT_BUTTON_COOLDOWN : ADDITIONAL_GEM_INSERT_BUTTON_COOLDOWN;
            isFirstGem = false;
            OnPress.SafeInvoke();
            // Stamped after the handlers run; IsOnCooldown measures from this time.
            LastPressTime = Time.time;
        }

        /// <summary>
        /// Zeroing the cooldown lets a fresh press fire on its first held frame, whatever the last
        /// press time was.
        /// </summary>
        private void OnReleaseCallback()
        {
            isFirstGem = true;
            _currentPressCooldown = 0;
        }

        private void OnPressCallback()
        {
            isFirstGem = true;
        }

    }

}

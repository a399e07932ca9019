/*
 * Base state for the board engage button. It polls the view each frame and fires the injected
 * press handler when the button is pressed and not within a one second cooldown. Each press sets a
 * processing flag until the returned promise settles, records the press time, and hooks one-shot
 * listeners. Those listeners show the roll visual while the player moves and the idle visual once
 * movement completes. OnEnter must run before OnUpdate, because the view is taken there, and
 * OnExit clears it again.
 */
using System;
using BoardKings.EngageButton;
using BoardKings.Player;
using strange.extensions.promise.api;
using UnityEngine;

namespace BoardKings.Game.EngageButton
{
    public abstract class BaseBoardEngageButtonState : BaseEngageButtonState
    {
        private const float PRESS_COOLDOWN_DURATION = 1.0f;

        public float LastPressTime { get; private set; }

        public bool IsOnCooldown
        {
            get
            {
                // Example: after a press at 10.0 s, cooldown is on at 10.5 s (9.5 < 10.0) and off
                // at 11.2 s (10.2 is not below 10.0). LastPressTime starts at 0, so the first
                // second of play also counts as cooldown.
                return Time.time - PRESS_COOLDOWN_DURATION < LastPressTime;
            }
        }

        public bool IsPressHandlerProcessing
        {
            get
            {
                return _pressHandlerIsProcessing;
            }
        }

        protected bool _isEntranceAnimationComplete = true;

        protected EngageButtonView _view;

        private Func<IPromise> _pressHandler;

        private readonly EngageButtonVisualType _targetVisualType;

        private bool _pressHandlerIsProcessing;

        private ILocalPlayerService _localPlayerService;

        public BaseBoardEngageButtonState( Func<IPromise> onPressHandler, EngageButtonVisualType targetVisualType, ILocalPlayerService localPlayerService )
        {
            _pressHandler = onPressHandler;
            _targetVisualType = targetVisualType;
            _localPlayerService = localPlayerService;
        }

        public override void OnEnter( IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState )
        {
            base.OnEnter( engageButton, engageButtonView, previousState );

            _view = engageButtonView;
            _view.IsInteractable = true;
            _isEntranceAnimationComplete = true;
        }

        public override void OnExit( IEngageButtonState nextState )
        {
            base.OnExit( nextState );

            _view = null;
        }

        public override void OnUpdate()
        {
            if( _view.IsPressed && !IsOnCooldown )
            {
                CallPressHandler();
            }
        }

        private void ReleaseHandlerLock()
        {
            _pressHandlerIsProcessing = false;
        }

        protected virtual void CallPressHandler()
        {
            // The flag is raised before the handler runs and cleared by Finally once the promise
            // settles, so IsPressHandlerProcessing covers the whole asynchronous action.
            _pressHandlerIsProcessing = true;
            IPromise onPress = _pressHandler.Invoke();
            onPress.Finally( ReleaseHandlerLock );
            LastPressTime = Time.time;
            _localPlayerService.PlayerMovementStartSignal.AddOnce( OnTurnStart );
        }

        private void OnTurnStart()
        {
            // If the engage button was already destroyed
            if( !_view )
            {
                return;
            }

            // Chains from start to complete, so the idle visual follows the roll visual of the
            // same turn. OnExit clears _view, so callbacks that arrive after this state has been
            // left change nothing.
            _localPlayerService.PlayerMovementCompleteSignal.AddOnce( OnTurnComplete );
            _view.SetVisualState( EngageButtonVisualType.Roll );
        }

        private void OnTurnComplete()
        {
            if( !_view )
            {
                return;
            }

            _view.SetVisualState( EngageButtonVisualType.Idle );
        }
    }
}

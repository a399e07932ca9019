/*
 * Base behaviour for an engage button state. While entered, it polls the view on each update and
 * runs the press handler when the view reports a press and the one-second cooldown has passed.
 * Each press records its time and waits once for the local player's movement start, then once for
 * movement complete. During the move the view shows the Roll visual, and afterwards it returns to
 * Idle. The view reference exists only between OnEnter and OnExit.
 */
using BoardKings.Board.Piggy;
using BoardKings.Board.Teleport;
using BoardKings.EngageButton;
using BoardKings.Services;
using BoardKings.Player;
using BoardKings.Player.Signals;
using MideRel.Extensions;
using strange.extensions.signal.impl;
using System;
using UnityEngine;

namespace BoardKings.Game.EngageButton
{
    public abstract class BaseEngageButtonState : IEngageButtonState
    {
        private const float PRESS_COOLDOWN_DURATION = 1f;

        protected EngageButtonView _view;
        private Action _pressHandler;
        private readonly EngageButtonVisualType _targetVisualType;
        private ILocalPlayerService _localPlayerService;
        private bool _inTurn;

        public readonly Signal OnEnterSignal = new Signal();
        public readonly Signal OnExitSignal = new Signal();

        public BaseEngageButtonState(Action onPressHandler, EngageButtonVisualType targetVisualType,
            ILocalPlayerService localPlayerService)
        {
            _pressHandler = onPressHandler;
            _targetVisualType = targetVisualType;
            _localPlayerService = localPlayerService;
        }

        public bool IsOnCooldown
        {
            // True until one second after the last press: a press at 10.0 blocks presses while
            // Time.time is below 11.0. Before any press LastPressTime is 0, so the first second of
            // Time.time is also blocked.
            get { return Time.time - PRESS_COOLDOWN_DURATION < LastPressTime; }
        }

        public float LastPressTime { get; private set; }

        public override void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView,
            IEngageButtonState previousState)
        {
            OnEnterSignal.Dispatch();

            _view = engageButtonView;
            _view.IsInteractable = true;
            engageButtonView.IsDoubleDiceExtensionVisible = false;
        }

        public override void OnExit(IEngageButtonState nextState)
        {
            OnExitSignal.Dispatch();

            _view = null;
        }

        public override void OnUpdate()
        {
            if (_view.IsPressed && !IsOnCooldown)
            {
                CallPressHandler();
            }
        }

        protected virtual void CallPressHandler()
        {
            // The press effect is skipped while a move started by an earlier press is still
            // running.
            if (!_inTurn)
            {
                _view.PlayPressEffect();
            }

            _pressHandler.SafeInvoke();
            LastPressTime = Time.time;
            _localPlayerService.PlayerMovementStartSignal.AddOnce(OnTurnStart);
        }

        private void OnTurnStart()
        {
            // Movement signals can arrive after OnExit has cleared the view. The state then
            // ignores them and leaves _inTurn unchanged.
            if (!_view)
            {
                return;
            }

            _inTurn = true;
            _localPlayerService.PlayerMovementCompleteSignal.AddOnce(OnTurnComplete);
            _view.SetVisualState(EngageButtonVisualType.Roll, false);
        }

        private void OnTurnComplete()
        {
            if (!_view)
            {
                return;
            }

            _inTurn = false;
            _view.SetVisualState(EngageButtonVisualType.Idle, false);
        }
    }
}

/*
 * Engage button state for the board transition. It reuses the base press and cooldown handling,
 * and on entry shows the MingleBoard visual with the bar and rolls info hidden.
 */
using System;
using BoardKings.EngageButton;
using BoardKings.Board;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Game.EngageButton
{
    public class TransitionBoardEngageButtonState : BaseEngageButtonState
    {
        const string BUTTON_BAR_TEXT = "Free";

        public TransitionBoardEngageButtonState(Action onPress, ILocalPlayerService localPlayerService)
            : base(onPress, EngageButtonVisualType.MingleBoard, localPlayerService)
        {
        }

        public override void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState)
        {
            base.OnEnter(engageButton, engageButtonView, previousState);
            EngageButtonBarData barData = new EngageButtonBarData(BUTTON_BAR_TEXT);
            engageButtonView.SetBarData(barData);
            engageButtonView.IsBarVisible = false;
            engageButtonView.IsRollsInfoVisible = false;
            // The second argument comes from the button's current state, so that state decides
            // whether the visual switches immediately.
            engageButtonView.SetVisualState(EngageButtonVisualType.MingleBoard, engageButton.CurrentState.Immediately);
        }
    }
}

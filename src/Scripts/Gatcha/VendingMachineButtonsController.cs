/*
 * Sets the state of a group of vending machine buttons. While enabled in the free state, it blinks
 * the non-disabled buttons one after another on a repeating timer. SetMachineState stores the
 * state and timer runner but doesn't start the timer; the timer starts in OnEnable when the stored
 * state is Free and stops in OnDisable.
 */
using System;
using UnityEngine;
using BoardKings.Timing.Timer;

namespace BoardKings.Gatcha
{
    public class VendingMachineButtonsController : MonoBehaviour
    {
        [SerializeField] float _blinkDelay = 0.25f;

        [SerializeField] VendingMachineButton[] _buttons;

        Timer _freeTimer;
        VendingMachineButtonStateType _state;
        ITimerRunner _timerRunner;

        public void SetMachineState(VendingMachineButtonStateType state, ITimerRunner timerRunner)
        {
            _state = state;
            foreach (var b in _buttons)
            {
                b.Type = state;
            }
            _timerRunner = timerRunner;
        }

        private void StartFreeTimer(ITimerRunner timerRunner)
        {
            StopFreeTimer();

            int index = 0;
            // Repeats every _blinkDelay seconds, and index persists across ticks. Example with
            // three buttons where button 1 is disabled: the first tick blinks button 0, the next
            // skips 1 and blinks 2, then index wraps to 0.
            _freeTimer = timerRunner.FireTimer(_blinkDelay, (_) =>
            {
                VendingMachineButton button = null;
                for (int i = 0; i < _buttons.Length; i++)
                {
                    // Each button is tried at most once per tick; if all are disabled, nothing
                    // blinks.
                    index %= _buttons.Length;
                    if (_buttons[index].Type != VendingMachineButtonStateType.Disabled)
                    {
                        button = _buttons[index];
                        index++;
                        break;
                    }
                    index++;
                }

                if (button != null)
                {
                    button.BlinkFree();
                }

                if (index >= _buttons.Length)
                {
                    index = 0;
                }
            }, 
                true);
        }

        void OnDisable()
        {
            StopFreeTimer();
        }

        void OnEnable()
        {
            if (_state == VendingMachineButtonStateType.Free)
            {
                StartFreeTimer(_timerRunner);
            }
        }

        void StopFreeTimer()
        {
            if (_freeTimer != null)
            {
                _freeTimer.Stop();
                _freeTimer = null;
            }
        }

        public void SetButtonState(int buttonIndex, VendingMachineButtonStateType state)
        {
            _buttons[buttonIndex].Type = state;
        }

        public void ToggleInteractibility(bool value)
        {
            foreach(var b in _buttons)
            {
                b.interactable = value;
            }
        }
    }
}

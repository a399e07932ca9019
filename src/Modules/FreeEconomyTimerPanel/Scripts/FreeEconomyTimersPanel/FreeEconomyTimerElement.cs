/*
 * Drives one row in a panel of perk timers: OnTick refreshes the remaining-time text and counts
 * toward hiding the row's description. All rows share one click signal. Clicking a row dispatches
 * that row, and each listening row then shows, hides or toggles its own description, so at most
 * one stays open. Initialize subscribes to the signal and Remove unsubscribes, so the two calls
 * are meant to be paired.
 */
using BoardKings.EngageButton;
using BoardKings.Timing;
using BoardKings.Utils;
using strange.extensions.signal.impl;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.FreeEconomyTimersPanel {
    public class FreeEconomyTimerElement : BaseBonusItem {
        private const int SECONDS_UNTIL_AUTO_HIDE = 5;

        [SerializeField]
        private Text _timerText;

        [SerializeField]
        private Animator _clickAnimator;

        private long _endTime;
        private bool _isDescriptionShown;
        private int _secondsSinceClicked;

        private static readonly int AnimatorShowParam = Animator.StringToHash("Show");
        private static readonly int AnimatorHideParam = Animator.StringToHash("Hide");

        private Signal<FreeEconomyTimerElement> _itemClickedSignal;

        public void Initialize(long endTime, Signal<FreeEconomyTimerElement> itemClickedSignal) {
            _itemClickedSignal = itemClickedSignal;

            _endTime = endTime;
            ToggleShowHide(true);
            _clickAnimator.SetTrigger(AnimatorHideParam);
            _isDescriptionShown = false;
            itemClickedSignal.AddListener(OnDescriptionVisibilityChanged);
        }

        public void Remove() {
            ToggleShowHide(false);
            _itemClickedSignal.RemoveListener(OnDescriptionVisibilityChanged);
        }
        
        public void OnTick() {
            // The end time and the current timestamp are both in ticks. A past end time is clamped
            // to zero so the text never shows a negative value.
            TimeSpan timerDifference = TimeSpan.FromTicks(_endTime - TimestampUtil.GetCurrentTimestampInTicks());
            if(timerDifference.Ticks < 0) {
                timerDifference = new TimeSpan(0);
            }
            string formatedTimerText = timerDifference.ToTimerDisplayFormat(true);
            _timerText.text = formatedTimerText;

            // this is needed to auto hide the description after an elapsed period of time
            if(_isDescriptionShown) {
                // Counts OnTick calls since the description opened; with a limit of 5, the sixth
                // call hides it.
                ++_secondsSinceClicked;
                if(_secondsSinceClicked > SECONDS_UNTIL_AUTO_HIDE) {
                    _clickAnimator.SetTrigger(AnimatorHideParam);
                    _isDescriptionShown = false;
                    _secondsSinceClicked = 0;
                }
            }
        }

        public void OnClick() {
            // Restarting the count gives a newly opened description the full period.
            _secondsSinceClicked = 0;
            _itemClickedSignal.Dispatch(this);
        }

        private void OnDescriptionVisibilityChanged(FreeEconomyTimerElement elementChanged) {
            // Rows other than the clicked one hide an open description, and the clicked row shows
            // a closed one. A second click on an already open row takes the else branch and closes
            // it.
            bool showDescription = elementChanged == this;
            if((showDescription && !_isDescriptionShown) || (!showDescription && _isDescriptionShown)) {
                _isDescriptionShown = showDescription;
                _clickAnimator.SetTrigger(_isDescriptionShown ? AnimatorShowParam : AnimatorHideParam);
            } else if(showDescription) {
                _isDescriptionShown = false;
                _clickAnimator.SetTrigger(AnimatorHideParam);
            }
        }
    }
}

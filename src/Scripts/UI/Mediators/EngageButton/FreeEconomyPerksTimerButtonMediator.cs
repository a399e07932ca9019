/*
 * Mediates the perk timer button. It keeps the active perk timers sorted by end time, shows them
 * as colored slices on the view, and switches to a last-seconds countdown as the soonest timer
 * nears its end. A started timer rebuilds the slices at once, an ended timer flags them for
 * rebuilding on the next tick, and each tick updates the countdown. In this class visibility
 * changes only through ShowHideButton, which tracks it in _isVisible and keeps the button hidden
 * while the timers panel is visible.
 */
#region using statements

using System;
using BoardKings.FreeEconomyTimersPanel.Signals;
using BoardKings.LoginSettings;
using BoardKings.Services;
using BoardKings.Timing;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Game.Signals;
using MideRel.Extensions;
using UnityEngine;
using strange.extensions.signal.impl;

#endregion

namespace BoardKings.EngageButton {
    public class FreeEconomyPerksTimerButtonMediator : BaseCallOutButtonMediator<FreeEconomyPerksTimerButtonView> {

        #region vars

        private bool _isVisible;
        private bool _isTargetVisible;
        private bool _isInCountDown;
        /// <summary>
        /// _isInCountDown records whether the countdown visuals are on, and _shouldBeInCountDown
        /// holds the service's answer for the current tick.
        /// </summary>
        private bool _shouldBeInCountDown;
        /// <summary>
        /// Set when a timer ends, so the next tick refetches end times and rebuilds the slices
        /// behind the overlay animation.
        /// </summary>
        private bool _shouldUpdateTimerSlices;
        private long _currentSoonestTimerEndTime;

        private Dictionary<PerkTimerType, long> _timersEndTimes;
        private List<KeyValuePair<PerkTimerType, long>> _currentActiveTimersSortedByEndTime = new List<KeyValuePair<PerkTimerType, long>>();

        #endregion

        #region injection
        
        [Inject]
        public FreeEconomyTimersPanelVisibilityChangingSignal ChangeVisibilitySignal { get; set; }

        [Inject]
        public IPerksTimersService PerksTimersService { get; private set; }

        [Inject]
        public IPerksTimersModel PerksTimersModel { get; private set; }

        [Inject]
        public OnPerksAnimationEndedSignal OnPerksAnimationEndedSignal { get; private set; }

        /// <summary>
        /// Assigning this property also rebuilds the sorted list and the soonest end time through
        /// TimersUpdated.
        /// </summary>
        private Dictionary<PerkTimerType, long> TimersEndTimes {
            get {
                return _timersEndTimes;
            }
            set {
                _timersEndTimes = value;
                TimersUpdated();
            }
        }

        #endregion

        #region event handling

        public override void OnRegister() {
            base.OnRegister();

            PerksTimersService.TimerStartedAndShown.AddListener(OnTimerStarted);
            PerksTimersService.TimerEnded.AddListener(OnTimerEnded);
            PerksTimersService.TimerTicked.AddListener(OnTimerTicked);

            MediatedView.Initialize();
            MediatedView.OnClickedAction = OnButtonClicked;

            ChangeVisibilitySignal.AddListener(OnTargetVisibilityChanged);
        }

        public override void OnRemove() {
            PerksTimersService.TimerStartedAndShown.RemoveListener(OnTimerStarted);
            PerksTimersService.TimerEnded.RemoveListener(OnTimerEnded);
            PerksTimersService.TimerTicked.RemoveListener(OnTimerTicked);

            MediatedView.OnClickedAction = null;

            ChangeVisibilitySignal.RemoveListener(OnTargetVisibilityChanged);

            base.OnRemove();
        }

        protected override void OnParentExit() {
            base.OnParentExit();

            ShowHideButton(false);
        }

        private void TimersUpdated() {
            // Keeps only timers whose type is relevant for display and whose end time, in ticks,
            // is still in the future.
            _currentActiveTimersSortedByEndTime.Clear();
            foreach (var timer in _timersEndTimes) {
                bool timerComplies = timer.Key.IsRelevantToShowTimer() && timer.Value > TimestampUtil.GetCurrentTimestampInTicks();
                if(timerComplies) {
                    _currentActiveTimersSortedByEndTime.Add(timer);
                }
            }

            if(!_currentActiveTimersSortedByEndTime.IsNullOrEmpty()) {
                // Sorts descending by end time, so the soonest timer is last: end times of 300,
                // 100 and 200 become 300, 200, 100, and the soonest is 100. With no qualifying
                // timer, the soonest end time keeps its previous value.
                _currentActiveTimersSortedByEndTime.Sort((pair1, pair2) => pair2.Value.CompareTo(pair1.Value));
                _currentSoonestTimerEndTime = _currentActiveTimersSortedByEndTime[_currentActiveTimersSortedByEndTime.Count - 1].Value;
            }
        }

        private void OnButtonClicked() {
            // When no timer should show, a click hides the button instead of opening the panel.
            if(PerksTimersService.ShouldAnyTimerBeVisible()) {
                ChangeVisibilitySignal.Dispatch(true);
            } else {
                ShowHideButton(false);
            }
        }

        private void OnTargetVisibilityChanged(bool visible) {
            _isTargetVisible = visible;

            // The button and the timers panel are kept apart: the panel opening hides the button,
            // and the panel closing tries to show it again.
            ShowHideButton(!visible);
        }

        #region perks timers events

        private void OnTimerStarted(HashSet<PerkTimerType> perkTimerTypes) {
            if(perkTimerTypes.IsNullOrEmpty()) { return; }
            
            TimersEndTimes = PerksTimersService.GetActiveTimersEndTime();

            // While the button is visible, the slices change under the overlay with the clock hand
            // left as is; while it is hidden, they change at once.
            if (_isVisible) {
                MediatedView.PlayOverlayAnimation(true, true, () => {
                    MediatedView.UpdateTimersSlices(_currentActiveTimersSortedByEndTime);
                });
            } else {
                MediatedView.UpdateTimersSlices(_currentActiveTimersSortedByEndTime);
            }

            ShowHideButton(true);
        }

        private void OnTimerEnded(HashSet<PerkTimerType> perkTimerTypes) {
            // The flag is set even for an empty set, so the next non-empty tick still rebuilds the
            // slices.
            _shouldUpdateTimerSlices = true;
            if(perkTimerTypes.IsNullOrEmpty()) { return; }

            ShowHideButton(false);
        }

        private void OnTimerTicked(HashSet<PerkTimerType> perkTimerTypes) {
            // An empty set hides the button and skips the countdown update.
            if (perkTimerTypes.IsNullOrEmpty()) {
                ShowHideButton(false);
                return;
            }

            if (!_isVisible) {
                ShowHideButton(true);
            }

            if (_shouldUpdateTimerSlices) {
                _shouldUpdateTimerSlices = false;
                TimersEndTimes = PerksTimersService.GetActiveTimersEndTime();
                MediatedView.PlayOverlayAnimation(true, false, () => {
                    MediatedView.UpdateTimersSlices(_currentActiveTimersSortedByEndTime);
                });
            }

            UpdateLastSecondsTimer();
        }

        private void UpdateLastSecondsTimer() {
            // On the first tick in countdown only the overlay runs, switching the clock hand to
            // the seconds text, and the numbers start on the next tick. Leaving countdown only
            // clears the flag.
            _shouldBeInCountDown = PerksTimersService.ShouldBeCountingDown(_currentSoonestTimerEndTime);
            if(!_shouldBeInCountDown) {
                if(_isInCountDown) {
                    _isInCountDown = false;
                }
            } else {
                if(!_isInCountDown) {
                    _isInCountDown = true;
                    MediatedView.PlayOverlayAnimation(false, false, null);
                } else {
                    double secondsNow = TimestampUtil.GetCurrentTimestampInSeconds();
                    double timerEndInSeconds = TimestampUtil.GetSecondsFromTicks(_currentSoonestTimerEndTime);

                    // Whole seconds left until the soonest end, truncated toward zero and clamped
                    // at 0.
                    int timeUntilTimerEnds = (int)(timerEndInSeconds - secondsNow);
                    timeUntilTimerEnds = Math.Max(timeUntilTimerEnds, 0);

                    // The fill grows as the end nears: with a 10-second window and 3 seconds left,
                    // it is (10 - 3) / 10 = 0.7.
                    float percentToFill = (float)(PerksTimersModel.PerksTimersSettings.SecondsToCountUntilTimerEnds - timeUntilTimerEnds) 
                        / PerksTimersModel.PerksTimersSettings.SecondsToCountUntilTimerEnds;

                    MediatedView.UpdateLastSecondsTimer(timeUntilTimerEnds, percentToFill);
                }
            }
            
        }

        #endregion

        private void ShowHideButton(bool show) {
            // Shows only when allowed and hides only when currently visible, so repeated calls
            // don't resend the same state to the view.
            if((show && AllowedToMakeButtonVisible()) || (!show && _isVisible)) {
                MediatedView.SetVisibility(show);
                _isVisible = show;
            }
        }

        private bool AllowedToMakeButtonVisible() {
            // Showing requires the button to be hidden, the parent visible, the timers panel
            // closed, and the service reporting a timer that should be visible.
            return !_isVisible && _parentElementVisible && !_isTargetVisible && PerksTimersService.ShouldAnyTimerBeVisible();
        }

        #endregion
    }
}

/*
 * Is the base view for a counter with an optional countdown. Increases, and any change made while
 * an animation is running, go through a GradualUpdater that rewrites the label only when the whole
 * number changes. Other decreases are written directly. A timer reaching zero sets _countEnded,
 * which freezes counter updates until ResetLabels clears it. IUIPanel calls and show-button
 * presses become signals for the mediator.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Utils.Extensions;
using Assets.Scripts.Utils.GUI;

namespace BoardKings.GUI.Counter
{
    public abstract class BaseCounterView : strange.extensions.mediation.impl.View, IUIPanel
    {
        protected const string TIMER_ENDED_TEXT = "ENDED";
        protected const float COUNTER_UPDATE_NO_DELAY = 0f;
        protected const float MAX_MULTIPLE_UPDATE_LOOPS = 3f;

        #region Serialized Fields
        [SerializeField] protected Text _counterLabel;
        [SerializeField] protected Text _timerLabel;
        [SerializeField] protected Image _timerBackground;
        [SerializeField] protected Image _collectibleIcon;
        [SerializeField] protected UnityEngine.Animation _timerAnimation;
        [SerializeField] protected GameObject _counterGameObject;
        #endregion

        protected GradualUpdater _gradualUpdater;
        protected long _counterValue;
        /// <summary>
        /// Holds the last whole number written during an animation, so repeated callbacks with the
        /// same value do not rewrite the label.
        /// </summary>
        private long _intermediateValue;
        /// <summary>
        /// Set when the timer reaches zero; while it is set, UpdateCounter does nothing.
        /// </summary>
        protected bool _countEnded;
        /// <summary>
        /// Read through CounterChangeDuration and 0 unless a subclass assigns it.
        /// </summary>
        protected float _currentCounterDuration;

        #region Signals
        public readonly strange.extensions.signal.impl.Signal ShowButtonPressedSignal = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal OnOpenRequestedSignal = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal OnCloseRequestedSignal = new strange.extensions.signal.impl.Signal();
        #endregion

        #region Counter
        protected bool _showButtonEnabled = true;
        #endregion

        #region CounterView API
        public virtual void Initialize()
        {
            // Set values to default/zero
            _counterValue = 0;
            SetCounter(_counterValue, true);
            // The delay and duration are passed by value here, so assigning
            // _currentCounterDuration after Initialize does not reach this updater.
            _gradualUpdater = new GradualUpdater(CounterChangeDelay, CounterChangeDuration, COUNTER_UPDATE_NO_DELAY);
        }

        public void ShowTimer()
        {
            _timerAnimation.gameObject.SafeSetActive(true);
            _timerAnimation.SafePlayStop(true);
        }

        public virtual void UpdateTimerLabel(TimeSpan timeTillEnd)
        {
            // Any remaining time at or below zero ends the count. For example, 0.5 seconds left
            // still shows a time, while 0 shows the ended text.
            if (timeTillEnd.TotalSeconds <= 0)
            {
                _countEnded = true;
                _timerLabel.text = TIMER_ENDED_TEXT;
                return;
            }

            _timerLabel.text = TimeSpanExtensions.ToTimerDisplayFormat(timeTillEnd, false);
        }

        public void ResetCounter(long playerScore)
        {
            _counterValue = playerScore;
            SetCounter(_counterValue, false);
        }

        public virtual void UpdateCounter(long newCount, long delta)
        {
            if (_countEnded)
            {
                return;
            }

            if (newCount == _counterValue) { return; }

            // Animates on any increase, or on any change while an animation is running. For
            // example, going from 100 to 150 animates; a drop to 120 mid-animation retargets the
            // updater from 150.
            if (newCount - _counterValue > 0 || _gradualUpdater.IsUpdating)
            {
                // Starts from the current value, so a first callback that still reads the old
                // number does not rewrite the label.
                _intermediateValue = _counterValue;
                _gradualUpdater.UpdateResourceGradually(newCount, _counterValue, delegate (float value, bool done)
                {
                    // Casting to long truncates the animated float, so 149.9 shows as 149 until
                    // the value reaches 150.
                    long iValue = (long)value;

                    if (_intermediateValue != iValue)
                    {
                        SetCounter(iValue, true);
                        _intermediateValue = iValue;
                    }
                    if (done)
                    {
                        OnCounterDoneUpdating();
                    }
                });

                // The target is stored at once, before the animation finishes, so the next call
                // compares against the target.
                _counterValue = newCount;
            }
            else
            {
                // In this branch the change is always negative, so the intermediate flag is always
                // false.
                SetCounter(newCount, newCount - _counterValue > 0);
                _counterValue = newCount;
            }
        }

        public void ShowHideCounter(bool show)
        {
            // The show button only responds while the counter is visible.
            _showButtonEnabled = show;
            _counterGameObject.SafeSetActive(show);
        }

        public void ShowClicked()
        {
            if (!_showButtonEnabled)
            {
                return;
            }

            ShowButtonPressedSignal.Dispatch();
        }
        #endregion

        #region IUIPanel implementation
        public void Initialize(object context)
        {
            // Do nothing
        }
        public void Open(object context)
        {
            OnOpenRequestedSignal.Dispatch();
        }

        public void Close(object context)
        {
            OnCloseRequestedSignal.Dispatch();
        }
        #endregion

        protected virtual void SetCounter(long count, bool isIntermediate = false)
        {
            _counterLabel.text = StringFormattingUtils.GetCommaCurrency(count);
        }

        protected virtual void OnCounterDoneUpdating() { }

        /// <summary>
        /// Clears _countEnded so UpdateCounter works again, redraws the stored value and puts the
        /// ended text back on the timer label.
        /// </summary>
        protected void ResetLabels()
        {
            SetCounter(_counterValue, false);
            _timerLabel.text = TIMER_ENDED_TEXT;
            _countEnded = false;
        }

        protected virtual float CounterChangeDuration { get { return _currentCounterDuration; } }
        protected virtual float CounterChangeDelay { get { return COUNTER_UPDATE_NO_DELAY; } }
    }
}

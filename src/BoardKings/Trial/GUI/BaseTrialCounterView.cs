/*
 * Abstract Unity view for a trial counter, made up of a score label, a countdown label, a timer
 * background, a collectible icon and a container object. Initialize with a visual configuration
 * must run before any score update, because it applies colors and the sprite, resets the labels
 * and creates the GradualUpdater that UpdateScore animates through. It meets IUIPanel by
 * forwarding Open and Close to signals a mediator handles. Its button handler dispatches only
 * while the counter is shown. Once a timer update reports zero or less, score animation is frozen
 * until the next Initialize.
 */
using Assets.Scripts.Utils.GUI;
using BoardKings.Scriptables;
using BoardKings.Utils;
using BoardKings.Utils.Extensions;
using BoardKings.Utils.GUI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.PlayerTrial
{
    public abstract class BaseTrialCounterView : View, IUIPanel
    {
        /// <summary>
        /// Used both for an expired timer and as the label's initial text before the first timer
        /// update arrives.
        /// </summary>
        private const string TIMER_ENDED_TEXT = "ENDED";

        //Popup for challenge
        public readonly Signal ShowTrialButtonPressedSignal = new Signal();

        [SerializeField]
        private Text _scoreLabel;
        [SerializeField]
        private Text _timerLabel;
        [SerializeField]
        private Image _timerBackground;
        [SerializeField]
        private Image _collectibleIcon;
        [SerializeField]
        private UnityEngine.Animation _timerAnimation;
#pragma warning disable 649
        [SerializeField]
        private GameObject _counterGameObject;
#pragma warning restore 649

        protected GradualUpdater _gradualUpdater;
        /// <summary>
        /// The last target score, which is where the next animation starts from.
        /// </summary>
        protected long _playerScore;
        /// <summary>
        /// Set by UpdateTimerLabel when time runs out and cleared only by ResetLabels during
        /// Initialize.
        /// </summary>
        protected bool _trialEnded;
        /// <summary>
        /// Follows the counter's visibility through ShowHideCounter, so a hidden counter ignores
        /// button presses.
        /// </summary>
        private bool _showTrialButtonEnabled = true;

        public readonly Signal OnOpenRequestedSignal = new Signal();
        public readonly Signal OnCloseRequestedSignal = new Signal();

        protected abstract float ScoreChangeDuration { get; }
        protected abstract float ScoreChangeDelay { get; }

        public void Initialize(ScriptableTournamentBundle visualConfiguration)
        {
            // The subclass hook runs before the shared styling and the label reset.
            OnInitialize(visualConfiguration);

            _timerLabel.color = visualConfiguration.TimerTextColor;
            _timerBackground.color = visualConfiguration.TimerBackgroundColor;
            _collectibleIcon.sprite = visualConfiguration.CollectibleOutlinedSprite;
            
            ResetLabels();

            // The delay and duration come from the subclass's abstract properties.
            _gradualUpdater = new GradualUpdater(ScoreChangeDelay, ScoreChangeDuration);
        }

        public void ShowTimer(TimeSpan timeTillEnd)
        {
            UpdateTimerLabel(timeTillEnd);
            
            _timerAnimation.SafePlayStop(true);
        }

        public void UpdateTimerLabel(TimeSpan timeTillEnd)
        {
            // Zero or negative time, for example -3 seconds, marks the trial ended and shows ENDED
            // instead of a formatted countdown.
            if (timeTillEnd.TotalSeconds <= 0)
            {
                _trialEnded = true;
                _timerLabel.text = TIMER_ENDED_TEXT;
                return;
            }

            _timerLabel.text = timeTillEnd.ToTimerDisplayFormat();
        }

        public void ResetPlayerScore(long playerScore)
        {
            // Sets the score directly with no animation; this is the baseline for the next
            // UpdateScore.
            _playerScore = playerScore;
            SetScore(_playerScore);
        }

        public virtual void UpdateScore(long newScore, long delta)
        {
            // After the trial ends, updates are dropped and _playerScore is not advanced either.
            if (_trialEnded)
                return;

            // Animates from the previous stored score to newScore; each step's value is cast to
            // long for the label, and the subclass hook fires when the animation finishes.
            _gradualUpdater.UpdateResourceGradually(newScore, _playerScore, (value, done) =>
            {
                SetScore((long) value);

                if (done)
                    OnScoreDoneUpdating();
            });

            // Stored as soon as the animation starts, so a second update during an animation
            // starts from the new target; for example, after 100→150 starts, an update to 200
            // animates 150→200.
            _playerScore = newScore;
        }

        public void ShowHideCounter(bool show)
        {
            _showTrialButtonEnabled = show;
            _counterGameObject.SafeSetActive(show);
        }

        public void ShowTrialClicked()
        {
            if (!_showTrialButtonEnabled) return;
            ShowTrialButtonPressedSignal.Dispatch();
        }

        /// <summary>
        /// The IUIPanel overload does nothing; styling comes only from the
        /// ScriptableTournamentBundle overload.
        /// </summary>
        public void Initialize(object context)
        {
        }

        public void Open(object context)
        {
            OnOpenRequestedSignal.Dispatch();
        }

        public void Close(object context)
        {
            OnCloseRequestedSignal.Dispatch();
        }

        protected void SetScore(long score)
        {
            // Every score shown, whether animated or set directly, goes through comma-grouped
            // formatting.
            _scoreLabel.text = StringFormattingUtils.GetCommaCurrency(score);
        }

        protected virtual void OnInitialize(ScriptableTournamentBundle visualConfiguration) { }
        protected virtual void OnScoreDoneUpdating() { }

        /// <summary>
        /// Keeps the stored score, shows ENDED until the first timer update, and clears the ended
        /// flag so a re-initialized view accepts score updates again.
        /// </summary>
        private void ResetLabels()
        {
            SetScore(_playerScore);
            _timerLabel.text = TIMER_ENDED_TEXT;

            _trialEnded = false;
        }
    }
}

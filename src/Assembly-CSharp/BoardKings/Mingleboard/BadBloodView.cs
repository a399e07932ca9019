/*
 * Displays the revenge countdown and the portraits of both players. The mediator calls Initilize,
 * then SetUpTimer, then ShowBadBloodUI. A ticker from the timer runner rewrites the remaining time
 * as hours:minutes:seconds. Hiding plays a close animation, and only when its exit state completes
 * is the panel deactivated and the ticker stopped.
 */
using System;
using UnityEngine;
using strange.extensions.mediation.impl;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.Utils.Animation;
using UnityEngine.UI;
using MideRel.Extensions;

namespace BoardKings.Mingleboard
{
    public class BadBloodView : View
    {
        [SerializeField] private GameObject _badBloodGameObject;
        [SerializeField] private Animator _badBloodGameAnimator;
        [SerializeField] private Image    _remotePlayerImage;
        [SerializeField] private Image    _remoteSmallPlayerImage;
        [SerializeField] private Image    _playerImage;
        [SerializeField] private Image    _smallPlayerImage;
        [SerializeField] private Text     _timerText;

        /// <summary>
        /// Hours come from TotalHours, so they are not wrapped at 24: 1 day 2 h 3 min 4 s shows as
        /// "26:03:04".
        /// </summary>
        private const string REVENGE_TICKER_TEXT_FORMAT = "{0:00}:{1:00}:{2:00}";
        private static string CLOSE_BAD_BLOOD = "close";
        private static int BAD_BLOOD_ANIMATION_EXIT_HASH = Animator.StringToHash("BadBlood_Animation_Exit");

        private ITimerRunner _timeRunner;
        private IServerTimeTranslator _timeTranslator;
        private Timer _tickerTimer;
        private long _revengeTimeEndTimeStamp;

        public void Initilize(IServerTimeTranslator serverTimeTranslator, ITimerRunner timerRunner)
        {
            _timeRunner = timerRunner;
            _timeTranslator = serverTimeTranslator;
        }

        /// <summary>
        /// Any running ticker is stopped first so only one updates the text, and the immediate
        /// UpdateTimer fills the text without waiting for the first tick.
        /// </summary>
        public void SetUpTimer(long revengeTimeEndTimeStamp)
        {
            _revengeTimeEndTimeStamp = revengeTimeEndTimeStamp;
            StopTimer();

            _tickerTimer = _timeRunner.FireTimer(1, (timer) => { UpdateTimer(); }, true, 0);
            UpdateTimer();
        }

        private void UpdateTimer()
        {
            // Remaining time between server time and the stored end timestamp; it is below zero
            // once the end has passed.
            TimeSpan timeSpan = TimestampUtil.GetTimeSpanBetweenServerTimeAndParam(_timeTranslator, _revengeTimeEndTimeStamp);
            // When the window has passed and a ticker was running, StopTimer ends it and the text
            // is pinned to 00:00:00.
            if (timeSpan < TimeSpan.Zero && StopTimer())
            {
                _timerText.text = string.Format(REVENGE_TICKER_TEXT_FORMAT, 0, 0, 0);
                return;
            }
            _timerText.text = string.Format(REVENGE_TICKER_TEXT_FORMAT, (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
        }

        /// <summary>
        /// Returns whether a ticker was running; nulling the field makes a second call return
        /// false.
        /// </summary>
        public bool StopTimer()
        {
            if (_tickerTimer != null)
            {
                _tickerTimer.Stop();
                _tickerTimer = null;
                return true;
            }
            return false;
        }

        public void SetRemotePlayerImage(Sprite sprite)
        {
            _remoteSmallPlayerImage.sprite = sprite;
            _remotePlayerImage.sprite = sprite;
        }

        public void SetPlayerImage(Sprite sprite)
        {
            _playerImage.sprite = sprite;
            _smallPlayerImage.sprite = sprite;
        }

        /// <summary>
        /// Showing only activates the panel. Hiding does nothing if the panel is already inactive;
        /// otherwise it fires the close trigger and defers deactivation and the timer stop to the
        /// exit promise of the animator's BasicAnimationState.
        /// </summary>
        public void ShowBadBloodUI(bool show)
        {
            if (show)
            {
                _badBloodGameObject.SetActive(true);
            }
            else
            {
                if (!_badBloodGameObject.activeSelf)
                    return;
                
                _badBloodGameAnimator.SetTrigger(CLOSE_BAD_BLOOD);
                var animationState = _badBloodGameAnimator.GetBehaviour<BasicAnimationState>();
                animationState.GetExitPromise(BAD_BLOOD_ANIMATION_EXIT_HASH).Then(()=>
                {
                    _badBloodGameObject.SetActive(false);
                    StopTimer();
                });
            }
        }
    }
}

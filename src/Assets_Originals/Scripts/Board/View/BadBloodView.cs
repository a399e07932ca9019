/*
 * Displays the revenge panel with both players' pictures and an hours:minutes:seconds countdown to
 * a server timestamp. Initilize must run before SetUpTimer, because the countdown uses the timer
 * runner and the server time translator. SetUpTimer replaces any running timer with a one-second
 * ticker and also refreshes the text at once. Hiding the panel plays a close animation; the panel
 * is deactivated and the timer stopped only when the exit state reports completion.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using BoardKings.Utils.Animation;
using BoardKings.Timing;
using BoardKings.Timing.Timer;

namespace BoardKings.Board
{
	public class BadBloodView : strange.extensions.mediation.impl.View
	{
		[SerializeField]
		private GameObject _badBloodGameObject;
		[SerializeField]
		private Animator _badBloodGameAnimator;
		[SerializeField]
		private Image _remotePlayerImage;
		[SerializeField]
		private Image _remoteSmallPlayerImage;
		[SerializeField]
		private Image _playerImage;
		[SerializeField]
		private Image _smallPlayerImage;
		[SerializeField]
		private Text _timerText;

		private ITimerRunner _timeRunner;
		private IServerTimeTranslator _timeTranslator;
		private Timer _tickerTimer;
		private long _revengeTimeEndTimeStamp;

		private const string REVENGE_TICKER_TEXT_FORMAT = "{0:00}:{1:00}:{2:00}";

		private static string CLOSE_BAD_BLOOD = "close";
		private static readonly int BAD_BLOOD_ANIMATION_EXIT_HASH = Animator.StringToHash("BadBlood_Animation_Exit");

		public void Initilize(IServerTimeTranslator serverTimeTranslator, ITimerRunner timerRunner)
		{
			_timeRunner = timerRunner;
			_timeTranslator = serverTimeTranslator;
		}

		public void SetUpTimer(long revengeTimeEndTimeStamp)
		{
			_revengeTimeEndTimeStamp = revengeTimeEndTimeStamp;
			// Stopping first keeps a repeated SetUpTimer from leaving an older ticker running
			// alongside the new one.
			StopTimer();
			_tickerTimer = _timeRunner.FireTimer(1, (timer) => { UpdateTimer(); }, true);
			UpdateTimer();
		}

		private void UpdateTimer()
		{
			TimeSpan timeLeft = TimestampUtil.GetTimeSpanBetweenServerTimeAndParam(_timeTranslator, _revengeTimeEndTimeStamp);
			// The zero text is written only when this call actually stopped a running ticker.
			if (timeLeft < TimeSpan.Zero && StopTimer())
			{
				_timerText.text = string.Format(REVENGE_TICKER_TEXT_FORMAT, 0, 0, 0);
				return;
			}
			// TotalHours is cast rather than Hours, so a span longer than a day is not wrapped: 1
			// day 2 h 3 m 4 s shows 26:03:04.
			_timerText.text = string.Format(REVENGE_TICKER_TEXT_FORMAT, (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
		}

		/// <summary>
		/// Returns whether a ticker was running; UpdateTimer relies on this result.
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

		public void ShowBadBloodUI(bool show)
		{
			if (show)
			{
				_badBloodGameObject.SetActive(true);
				return;
			}
			// Closing a panel that is already inactive does nothing, so no trigger is set and no
			// exit promise is awaited.
			if (!_badBloodGameObject.activeSelf)
			{
				return;
			}

			_badBloodGameAnimator.SetTrigger(CLOSE_BAD_BLOOD);

			// The exit promise resolves when the animator leaves the state whose name hashes to
			// BAD_BLOOD_ANIMATION_EXIT_HASH, so the state name must match.
			BasicAnimationState animationState = _badBloodGameAnimator.GetBehaviour<BasicAnimationState>();
			animationState.GetExitPromise(BAD_BLOOD_ANIMATION_EXIT_HASH).Then(() =>
			{
				_badBloodGameObject.SetActive(false);
				StopTimer();
			});
		}

    }
}

/*
 * Plays an Animator level-up clip on a rolls bar and, in step with it, moves a Slider and an
 * "available/max" text from OldMaxRolls to NewMaxRolls. Play resets the animator, fires the
 * trigger and starts a coroutine. The coroutine waits one frame, reads the current state's length
 * and maps elapsed time onto a fixed 95-frame timeline. Stop resolves the promise that Play
 * returned. CurrentRolls, OldMaxRolls and NewMaxRolls must be set before Play.
 */
using System.Collections;
using BoardKings.Utils.Animation;
using MideRel.Utils;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils.GUI
{
	public class RollsBarUIAnimation : MonoBehaviour
	{
		private const string TEXT_FORMAT = "{0}/{1}";
		
		/// <summary>
		/// These are frame windows on the 95-frame timeline: the max grows over frames 20 to 45,
		/// and the added rolls are counted into the current value over frames 80 to 95.
		/// </summary>
		private const int CHANGE_MAX_START_FRAME = 20;
		private const int CHANGE_MAX_END_FRAME = 45;
		private const int CHANGE_MAX_FRAME_COUNT = CHANGE_MAX_END_FRAME - CHANGE_MAX_START_FRAME;
		
		private const int ADD_BONUS_START_FRAME = 80;
		private const int ADD_BONUS_END_FRAME = 95;
		private const int ADD_BONUS_FRAME_COUNT = ADD_BONUS_END_FRAME - ADD_BONUS_START_FRAME;

		private const int FRAME_COUNT = ADD_BONUS_END_FRAME;

		[SerializeField] private Slider _slider;
		[SerializeField] private Text _rollsText;
		[SerializeField] private Animator _animator;

		private readonly int PLAY_TRIGGER_HASH = Animator.StringToHash("Play");
		
		public int CurrentRolls { get; set; }

		public int NewMaxRolls { get; set; }
		public int OldMaxRolls { get; set; }
		
		private bool _playing;
		private Promise _animationPromise;

		/// <summary>
		/// A second call during playback returns the same promise and does not restart anything.
		/// Rebind followed by Update(0) puts the animator back in its default state so the trigger
		/// starts the clip fresh.
		/// </summary>
		public IPromise Play()
		{
			if (_playing)
			{
				return _animationPromise;
			}

			_animationPromise = new Promise();
			
			_animator.Rebind();
			_animator.Update(0);
			
			_animator.SetTrigger(PLAY_TRIGGER_HASH);

			UpdateRollsText(CurrentRolls, OldMaxRolls);
			
			_playing = true;

			StartCoroutine(UpdateRollsContiniously());

			return _animationPromise;
		}

		private void Stop()
		{
			if (_animationPromise != null)
			{
				_animationPromise.Resolve();
			}
			
			_playing = false;
		}

		private IEnumerator UpdateRollsContiniously()
		{
			// Allow animator to extract data
			yield return null;

			var state = _animator.GetCurrentAnimatorStateInfo(0);

			// If the expected state is not active, the final numbers are shown at once and the
			// promise resolves without animating.
			if (!state.IsName("LevelUp_Train_Bar"))
			{
				UpdateRollsText(CurrentRolls + (NewMaxRolls - OldMaxRolls), NewMaxRolls);
				Stop();
				yield break;
			}

			var time = 0f;

			while (_playing)
			{
				UpdateRollsTextByFrame(time / state.length);

				// The stop check comes after drawing, so the last drawn step has normalizedTime
				// above 1, which the frame mapping clamps to the final frame.
				if (time > state.length)
				{
					Stop();
				}

				yield return null;
				
				time += Time.deltaTime;
			}
		}

		private void UpdateRollsTextByFrame(float normalizedTime)
		{
			// The modulo keeps frames below 95 until normalizedTime reaches 1. For example, with
			// Old 10, New 15, Current 3 and frame 30: maxChangeProgress is 0.4, newRollsMax is 12,
			// addBonusProgress is 0 and newCurrentRolls is 3.
			var frame = normalizedTime >= 1 ? FRAME_COUNT : (int)(FRAME_COUNT * normalizedTime) % FRAME_COUNT;

			var maxChangeProgress = (frame - CHANGE_MAX_START_FRAME) / (float)CHANGE_MAX_FRAME_COUNT;
			maxChangeProgress = Mathf.Clamp01(maxChangeProgress);
			
			var newRollsMax = (int) ((NewMaxRolls - OldMaxRolls) * maxChangeProgress + OldMaxRolls);

			var addBonusProgress = (frame - ADD_BONUS_START_FRAME) / (float)ADD_BONUS_FRAME_COUNT;
			addBonusProgress = Mathf.Clamp01(addBonusProgress);

			var newCurrentRolls = (int)((NewMaxRolls - OldMaxRolls) * addBonusProgress + CurrentRolls);

			var barWidthChange = NewMaxRolls - OldMaxRolls;

			// With Old 10 and New 15, minValue is 2 and barWidth grows from 2 to 7 as
			// maxChangeProgress goes from 0 to 1. The slider range is then split around zero at
			// the current/max ratio.
			var minValue = (float)OldMaxRolls / barWidthChange;
		
			var barWidth = minValue + barWidthChange * maxChangeProgress;

			var percentage = (float)newCurrentRolls / newRollsMax;
			
			_slider.minValue = -percentage * barWidth;
			_slider.maxValue = (1 - percentage) * barWidth;

			UpdateRollsText(newCurrentRolls, newRollsMax);
		}

		private void UpdateRollsText(int available, int max)
		{
			_rollsText.text = string.Format(TEXT_FORMAT, available, max);
		}
	}
}

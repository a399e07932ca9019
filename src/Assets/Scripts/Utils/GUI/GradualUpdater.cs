/*
 * Moves a number from an old value to a new one over time and reports each step through a
 * callback. Each request runs as a JB coroutine on a shared helper GameObject. Overlapping
 * requests share one running value: the first seeds it from its previous value and later ones add
 * their own differences, so two concurrent +10 changes raise it by 20. A counter of active updates
 * backs IsUpdating, and a list of coroutines lets StopAllCoroutines reach them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MideRel.Coroutines.Yields;
using MideRel.Coroutines.Yields.ConcereteYields;
using MideRel.Extensions;
using MideRel.Utils;
using UnityEngine;

namespace Assets.Scripts.Utils.GUI
{
	public class GradualUpdater
	{
		public bool IsUpdating { get { return _runningCoroutines > 0; } }

		private float _delay;
		private float _duration;
		private float _updateLoopDelay;

		private float _intermediateValue;

		private int _runningCoroutines;
		/// <summary>
		/// Coroutines are added here at start and again whenever they report Running; they are
		/// removed on pause or when they end.
		/// </summary>
		private List<JBYieldInstruction> _coroutines = new List<JBYieldInstruction>();

		public GradualUpdater(float delay, float duration, float updateLoopDelay = 0f)
		{
			SetDelays(delay, duration, updateLoopDelay);
		}

		/// <summary>
		/// Each update reads these values when it starts, so changing them does not change the
		/// initial delay, step delay or loop length of updates already running.
		/// </summary>
		public void SetDelays(float delay, float duration, float updateLoopDelay = 0f)
		{
			_delay = delay;
			_duration = duration;
			_updateLoopDelay = updateLoopDelay;
		}

		public void UpdateResourceGradually(float newValue, float previousValue, Action<float, bool> onValueChanged)
		{
			var coroutine = JBMonoHelper.HelperGameObject.StartJellyCoroutine(UpdateResourceGraduallyInternal(newValue, previousValue, onValueChanged));
			coroutine.StateChanged += OnCoroutineStateChanged;

			_coroutines.Add(coroutine);
		}

		/// <summary>
		/// This overrides the shared running value that in-progress updates add their increments
		/// to.
		/// </summary>
		public void SetValue(float value)
		{
			_intermediateValue = value;
		}

		public void StopAllCoroutines()
		{
			// The loop iterates a copy because Stop raises StateChanged, which removes entries
			// from _coroutines. The counter is zeroed afterwards because stopped coroutines never
			// reach StopUpdating.
			var coroutines = _coroutines.ToList();

			for (int i = 0; i < coroutines.Count; i++)
			{
				coroutines[i].Stop();
			}

			_runningCoroutines = 0;
		}

		private void OnCoroutineStateChanged(JBYieldInstruction coroutine, JBYieldInstruction.YieldStateType state)
		{
			switch (state)
			{
				case JBYieldInstruction.YieldStateType.Running:
					_coroutines.Add(coroutine);
					break;
				case JBYieldInstruction.YieldStateType.Paused:
					_coroutines.Remove(coroutine);
					break;
				case JBYieldInstruction.YieldStateType.Finished:
				case JBYieldInstruction.YieldStateType.Stopped:
				case JBYieldInstruction.YieldStateType.CaughtException:
					_coroutines.Remove(coroutine);
					coroutine.StateChanged -= OnCoroutineStateChanged;
					break;
			}
		}

		private IEnumerator UpdateResourceGraduallyInternal(float newValue, float previousValue, Action<float, bool> onValueChanged)
		{
			StartUpdating(previousValue);
			onValueChanged(_intermediateValue, false);

			float delay = _delay;
			float updateLoopDelay = _updateLoopDelay;
			float duration = _duration;

			if (delay > 0)
			{
				yield return new WaitForTime(delay);
			}

			float time = 0f;
			float differenceAmount = newValue - previousValue;
			float progressValue = 0;
			float previousProgressValue = 0;

			// When updateLoopDelay is above zero, time advances in fixed steps of that delay, with
			// a frame yield after each step, instead of by frame time.
			while (time < duration)
			{
				float addedTime = Time.deltaTime;

				if (updateLoopDelay > 0)
				{
					addedTime = updateLoopDelay;
					yield return new WaitForTime(updateLoopDelay);
				}

				time += addedTime;

				float timeFraction = time / _duration;
				// Only the change since the last step is added, so concurrent updates and SetValue
				// can change _intermediateValue without being overwritten. Example: with
				// difference 10 and duration 1, times 0.25 and 0.5 give progress 2.5 and 5, and
				// each step adds 2.5.
				progressValue = Mathf.Lerp(0, differenceAmount, timeFraction);

				_intermediateValue += progressValue - previousProgressValue;

				previousProgressValue = progressValue;

				onValueChanged(_intermediateValue, false);

				yield return null;
			}

			// The final report passes the exact target value with the done flag, not the
			// accumulated value.
			onValueChanged(newValue, true);

			StopUpdating();
		}

		/// <summary>
		/// Only the first of overlapping updates seeds the shared value; a negative counter is
		/// reset to zero before counting.
		/// </summary>
		private void StartUpdating(float previousEnergy)
		{
			if (_runningCoroutines <= 0)
			{
				_runningCoroutines = 0;
				_intermediateValue = previousEnergy;
			}

			_runningCoroutines++;
		}

		private void StopUpdating()
		{
			_runningCoroutines--;

			if (_runningCoroutines < 0)
			{
				_runningCoroutines = 0;
			}
		}
	}
}

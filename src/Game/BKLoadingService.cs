/*
 * Tracks loading progress as a weighted average over progress updaters keyed by their type. Each
 * updater must be registered with RegisterProgressUpdater before it reports; otherwise
 * ReportProgress throws. Each report clamps the value to 0..1, recomputes the total over every
 * registered updater, raises ProgressUpdated, and raises ProgressComplete when the total reaches
 * exactly 1.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Game
{
	public class BKLoadingService : IBKLoadingService
	{
		private readonly Dictionary<Type, int> _progressUpdaterWeights;
		private readonly Dictionary<Type, float> _progressUpdaterProgress;
		private int _totalWeight;

		public event Action<float> ProgressUpdated;
		public event Action ProgressComplete;

		public bool IsLoaded { get; private set; }

		public BKLoadingService()
		{
			_progressUpdaterWeights = new Dictionary<Type, int>();
			_progressUpdaterProgress = new Dictionary<Type, float>();
			IsLoaded = false;
		}

		public void ReportProgress<T>(float percentage)
		{
			var type = typeof(T);
			if (!_progressUpdaterWeights.ContainsKey(type))
			{
				throw new NotSupportedException("Not a registered progress updater: " + type);
			}

			var clampedPercentage = Mathf.Clamp01(percentage);
			_progressUpdaterProgress[type] = clampedPercentage;

			var totalProgress = RefreshProgress();
		}

		public void RegisterProgressUpdater<T>(int weight = 1)
		{
			var type = typeof(T);
			if (_progressUpdaterWeights.ContainsKey(type))
			{
				// Registering the same type twice throws, so that weight is never counted twice in
				// _totalWeight.
				throw new NotSupportedException("Cannot register progress updater twice: " + type);
			}

			_progressUpdaterWeights[type] = weight;
			_totalWeight += weight;
		}

		private float GetCurrentProgress(Type key)
		{
			float percentage;
			return _progressUpdaterProgress.TryGetValue(key, out percentage) ? percentage : 0.0f;
		}

		private float RefreshProgress()
		{
			var accumulatedProgress = 0f;
			foreach (var keyValuePair in _progressUpdaterWeights)
			{
				var currentPercentage = GetCurrentProgress(keyValuePair.Key);
				var weight = keyValuePair.Value;

				accumulatedProgress += currentPercentage * weight;
			}

			// Example: with weights 1 and 3 and progress 1.0 and 0.5, the total is (1 + 1.5) / 4 =
			// 0.625. Registered updaters that have not reported yet count as 0.
			var totalProgress = accumulatedProgress / _totalWeight;
			ProgressUpdated.SafeInvoke(totalProgress);
			// This is an exact comparison, so completion needs every updater at a clamped 1. It
			// fires again on each later report that leaves the total at 1.
			if (totalProgress == 1f)
			{
				IsLoaded = true;
				ProgressComplete.SafeInvoke();
			}

			return totalProgress;
		}
	}
}

/*
 * Reports weighted loading progress: each type registers a weight, then reports its progress, and
 * listeners follow the events.
 */
using System;

namespace BoardKings.Game
{
	public interface IBKLoadingService
	{
		event Action<float> ProgressUpdated;

		event Action ProgressComplete;

		bool IsLoaded { get; }

		void RegisterProgressUpdater<T>(int weight = 1);

		void ReportProgress<T>(float percentage = 1f);
	}
}

/*
 * A download stats display that can be set active with or without animation and given id, name and
 * size strings; it also has a Placement and a frame-update event.
 */
using System;

namespace BoardKings.DownloadingStats
{
	public interface IDownloadingStatsTarget
	{
		void SetActive(bool isActive, bool isAnimated);
		void SetData(string id, string assetName, string size);
		Placement GetPlacement { get; }
		event Action<IDownloadingStatsTarget> OnFrameUpdate;
		bool IsActive { get; }

	}
}

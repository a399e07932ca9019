/*
 * Per-load state: the session type in use and a list of preload analytics events, which starts
 * empty.
 */
using System.Collections.Generic;
using BoardKings.Analytics.Events.Preloading;

namespace BoardKings.Game
{
	public class BKLoadingContext
	{
		public BKSessionType SessionType;

		public List<BaseBKPreloadAnalyticsEvent> CachedPreloadAnalyticsEvents { get; private set; }

		public BKLoadingContext()
		{
			CachedPreloadAnalyticsEvents = new List<BaseBKPreloadAnalyticsEvent>();
		}
	}
}

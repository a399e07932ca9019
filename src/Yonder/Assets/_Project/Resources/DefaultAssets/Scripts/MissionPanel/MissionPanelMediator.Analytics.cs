/*
 * Builds the open and close analytics events for the mission panel from the district mission lists
 * and from the count of completed buys kept by the other partial files.
 */
using System.Linq;
using BoardKings.Analytics.Events;
using BoardKings.Building;
using BoardKings.Path.Data;

namespace BoardKings.MissionPanel
{
	public partial class MissionPanelMediator
	{
		private void ReportPanelOpened()
		{
			int availableCount = 0, lockedCount = 0, doneCount = 0;

			// Counts come from the trimmed lists, so each district contributes at most the eight
			// missions it keeps; quests in other states add nothing.
			foreach (var districtData in _districtsToData.Values)
			{
				availableCount += districtData.MissionsData.Count(mission => mission.UpgradeData.State == QuestState.Available);
				lockedCount += districtData.MissionsData.Count(mission => mission.UpgradeData.State == QuestState.Locked);
				doneCount += districtData.MissionsData.Count(mission => mission.UpgradeData.State == QuestState.Done);
			}

			var analyticsEvent = new BKAnalyticsMissionPanelOpenEvent(lockedCount, availableCount, doneCount);

			AnalyticsManager.SendSessionEvent(analyticsEvent,false);
		}

		private void ReportPanelClosed(BKAnalyticsMissionPanelCloseEvent.CloseTrigger closeTrigger)
		{
			// `_totalMissionsCompleted` holds the successful buys since the last open.
			var analyticsEvent = new BKAnalyticsMissionPanelCloseEvent(_totalMissionsCompleted, closeTrigger);
			AnalyticsManager.SendSessionEvent(analyticsEvent,false);
		}
	}
}

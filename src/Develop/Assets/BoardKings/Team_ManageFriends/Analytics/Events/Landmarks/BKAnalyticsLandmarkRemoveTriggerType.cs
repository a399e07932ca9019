/*
 * Analytics trigger for removing a landmark: the menu (0) or a quest (1).
 */
namespace BoardKings.Analytics.Events.Landmarks
{
	public enum BKAnalyticsLandmarkRemoveTriggerType
	{
		LandmarkMenu = 0,
		LandmarkQuest = 1
	}
}

/*
 * Analytics triggers for opening the landmark screen, numbered 0 to 4.
 */
namespace BoardKings.Analytics.Events.Landmarks
{
	public enum BKAnalyticsLandmarkScreenOpenTriggerType
	{
		MenuBar = 0,
		BuildingPress = 1,
		PromotionPopup = 2,
		BottomPanel = 3,
		Board = 4
	}
}

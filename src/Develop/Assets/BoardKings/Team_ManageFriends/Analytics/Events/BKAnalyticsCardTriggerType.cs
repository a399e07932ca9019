/*
 * Analytics trigger for a card: landing on a card tile (0) or on a landmark (1).
 */
namespace BoardKings.Analytics.Events
{
	public enum BKAnalyticsCardTriggerType
	{
		CardTileLand = 0,
		LandmarkLand
	}
}

/*
 * Landmark bar states: closed, three ways of opening it, and two show-all-quest modes for placing
 * and reverting.
 */
namespace BoardKings.Landmarks
{
	public enum LandmarkBarStateType
	{
		Closed,
		OpenFromMenu,
		OpenFromBuildingOnBuilding,
		OpenFromBuildingOnLandmark,
		PlacingShowAllQuest,
		RevertShowAllQuest
	}
}

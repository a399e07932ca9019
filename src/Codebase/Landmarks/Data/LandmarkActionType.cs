/*
 * Landmark actions: build, revert or auto-place.
 */
namespace BoardKings.Landmarks.Data
{
	public enum LandmarkActionType
	{
		Build,
		Revert,
		AutoPlace
	}
}

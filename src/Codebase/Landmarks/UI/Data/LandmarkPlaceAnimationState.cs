/*
 * Landmark placement animation phases: hovering and landing.
 */
namespace BoardKings.Landmarks.UI
{
	public enum LandmarkPlaceAnimationState
	{
		Hovering,
		Landing
	}
}

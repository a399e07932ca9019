/*
 * Landmark card button modes: buy, place, placed or revert.
 */
namespace BoardKings.Landmarks.UI
{
	public enum LandmarkCardButtonType
	{
		Buy,
		Place,
		Placed,
		Revert
	}
}

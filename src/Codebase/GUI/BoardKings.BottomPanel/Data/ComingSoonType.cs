/*
 * Features a coming-soon screen can cover: Gatcha or Landmarks.
 */
namespace BoardKings.GUI.BottomPanel.ComingSoon
{
	public enum ComingSoonType
	{
		Gatcha,
		Landmarks
	}
}

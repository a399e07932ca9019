/*
 * The two priority levels a popup can carry: regular or critical.
 */
namespace BoardKings.GUI.Popup
{
	public enum PopupPriorityType
	{
		Regular,
		Critical
	}
}

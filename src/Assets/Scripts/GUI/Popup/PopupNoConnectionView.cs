/*
 * Empty popup view type for the no-connection popup.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupNoConnectionView : PopupView
	{
	}
}

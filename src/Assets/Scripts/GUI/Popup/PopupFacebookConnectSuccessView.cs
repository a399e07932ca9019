/*
 * Empty popup view type for the Facebook connect reward popup.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupFacebookConnectSuccessView : PopupView
	{
	}
}

/*
 * Empty popup view type for the out-of-coins popup.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupOutOfCoinsView : PopupView
	{
		
	}
}

/*
 * Empty popup view type for the gatcha coming-soon popup.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupGatchaComingSoonView : PopupView
	{

	}
}

/*
 * Empty popup view type that gives the name-entry mediator its own injectable view.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupEnterNameView : PopupView
	{
	}
}

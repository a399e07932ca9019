/*
 * A plain PopupView subtype that gives this popup a view type of its own.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupVideoCapReachedView : PopupView
	{

	}
}

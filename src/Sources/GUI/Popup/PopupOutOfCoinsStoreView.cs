/*
 * Empty PopupView subclass giving the out-of-coins store mediator its injected view type.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupOutOfCoinsStoreView : PopupView
	{
		#region Private
		#endregion
	}
}

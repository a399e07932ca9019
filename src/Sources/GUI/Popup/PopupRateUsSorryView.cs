/*
 * Empty PopupView subclass giving the sorry mediator its injected view type.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupRateUsSorryView : PopupView
	{
		#region Private
		#endregion
	}
}

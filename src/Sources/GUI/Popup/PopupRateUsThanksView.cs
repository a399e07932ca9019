/*
 * Empty PopupView subclass giving the thanks mediator its injected view type.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupRateUsThanksView : PopupView
	{
		#region Private
		#endregion
	}
}

/*
 * Empty PopupView subclass giving the maintenance-mode mediator its injected view type.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupMaintenanceModeView : PopupView
	{
		#region Private
		#endregion
	}
}

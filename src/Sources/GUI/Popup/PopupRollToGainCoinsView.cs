/*
 * Empty PopupView subclass giving the roll-to-gain-coins mediator its injected view type.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupRollToGainCoinsView : PopupView
	{
		#region Private
		#endregion
	}
}

/*
 * Declares a popup view that adds nothing to its PopupView base.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupRateUsStarsView : PopupView
	{
		#region Private
		#endregion
	}
}

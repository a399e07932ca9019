/*
 * Rate-us popup outcomes: support, close or store.
 */
namespace BoardKings.GUI.Popup
{
	public enum PopupRateUsActionType
	{
		Support,
		Close,
		Store
	}
}

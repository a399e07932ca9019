/*
 * Kinds of action a popup can report, from closing to login choices and purchases.
 */
namespace BoardKings.GUI.Popup
{
	public enum PopupActionType
	{
		None,
		Close,
		Closed,
		UI_Element,
		NetworkSuccess,
		FacebookConnect,
		GuestLogin,
		OpenShop,
		ThrowsStore,
		InAppPurchase,
		BoughtGems,
		BoughtEnergy,
		JuicePurchased,
		AfterPurchaseParty
	}
}

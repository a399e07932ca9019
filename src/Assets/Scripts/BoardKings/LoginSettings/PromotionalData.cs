/*
 * Byte-backed enums that describe a promotional popup: its background, its action type, and an
 * optional gift of throws, cash or gems.
 */
namespace BoardKings.LoginSettings
{
	public enum PromotionalBackgroundType : byte
	{
		Gray,
		Black,
		Transparent
	}

	public enum PromotionalPopupActionType : byte
	{
		ThrowsStore,
		CashStore,
		InAppPurchase,
		ItemBundlePurchase,
		Invite,
		FacebookConnect,
		QuestPanel,
		Redirect,
		AppStore,
		ClosePopup,
		None,
		NoButton,
		Settings,
		News,
		Leaderboard,
		GemStore
	}

	public enum PromotionalPopupGiftType : byte
	{
		None,
		Throws,
		Cash,
		Gems
	}
}

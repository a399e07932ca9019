/*
 * Empty popup view type for the out-of-rolls invite popup.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupInviteFriendsAfterOutOfRollsView : PopupView
	{
	}
}

/*
 * Empty popup view type for the all-friends-invited popup.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupInvitedAllFriendsView : PopupView
	{
		
	}
}

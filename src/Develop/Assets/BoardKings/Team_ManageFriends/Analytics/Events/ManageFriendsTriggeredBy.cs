/*
 * What opened manage friends: the main entry or an invite.
 */
namespace BoardKings.Analytics.Events
{
	public enum ManageFriendsTriggeredBy
	{
		Main,
		Invite
	}
}

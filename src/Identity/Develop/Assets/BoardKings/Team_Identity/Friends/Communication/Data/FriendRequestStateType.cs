/*
 * Friend request states: invitable, pending, already friends, or yourself.
 */
namespace BoardKings.FriendConnector.Communication.Data
{
    public enum FriendRequestStateType
	{
		Invitable,
		Pending,
		FriendAlready,
		IsYou
    }
}

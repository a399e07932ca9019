namespace BK.FriendConnector
{
	/// <summary>
	/// Where a friends badge (InviteFriendsBadgeView) sits.
	/// </summary>
	public enum FriendBadgeLocationType
	{
		MainHUD,
		Sidepanel
	}
}

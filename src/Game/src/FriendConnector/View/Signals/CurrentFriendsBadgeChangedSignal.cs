/*
 * Carries the previous and new location of the active friends badge.
 */
using BK.FriendConnector;
using strange.extensions.signal.impl;

namespace BoardKings.FriendConnector.Signals
{
	public class CurrentFriendsBadgeChangedSignal : Signal<FriendBadgeLocationType, FriendBadgeLocationType>
	{
	}
}

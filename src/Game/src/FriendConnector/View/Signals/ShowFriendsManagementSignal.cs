/*
 * Requests opening friends management, carrying what triggered the request.
 */
using BoardKings.Analytics.Events;
using strange.extensions.signal.impl;

namespace BoardKings.FriendConnector.Signals
{
	public class ShowFriendsManagementSignal : Signal<ManageFriendsTriggeredBy>
	{

	}
}

/*
 * Holds the player's friends and pending invites, each paired with a signal that carries the
 * changed list. Its server actions return promises: approve, ignore and delete by player id, send
 * a request, and search by code. DataInitialized is a promise that gives back a service of this
 * type.
 */
using System;
using System.Collections.Generic;
using BoardKings.FriendConnector.Communication.Responses;
using BoardKings.Player;
using RSG;
using strange.extensions.signal.impl;

namespace BK.FriendConnector
{
	public interface IFriendsManagementService
	{
		List<FriendRequestData> Invites { get; }
		Signal<List<FriendRequestData>> InvitesChanged { get; }

		List<BasePlayer> Friends { get; }
		Signal<List<BasePlayer>> FriendsChanged { get; }

		IPromise<IFriendsManagementService> DataInitialized { get; }

		IPromise BeginDataUpdate();

		IPromise ApproveRequest(String playerId);

		IPromise IgnoreRequest(String playerId);

		IPromise DeleteFriend(String playerId);

		IPromise SendRequest(String requestId);

		IPromise<ServerResponseSearchFriend> SearchPlayer(String searchCode);

		bool IsFriend(BasePlayer player);
	}
}

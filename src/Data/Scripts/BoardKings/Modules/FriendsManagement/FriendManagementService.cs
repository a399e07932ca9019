/*
 * Keeps a client-side cache of friends and pending friend invites, filled from the game server and
 * edited after each server action succeeds. BeginDataUpdate fetches both lists in parallel, allows
 * only one pending fetch at a time, and resolves DataInitialized the first time a fetch completes.
 * Approve, ignore and delete first wait for the server, then edit the cached lists and dispatch
 * InvitesChanged or FriendsChanged; approving also hands the response's claimable prizes to the
 * prize service. UpdateInvites replaces the invites only when the sender ids differ. PostConstruct
 * creates the signals, so it must run before anything dispatches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.FriendConnector.Communication.Responses;
using BoardKings.Game.Communication;
using BoardKings.Player;
using MideRel.Extensions;
using RSG;
using strange.extensions.signal.impl;

namespace BK.FriendConnector
{
	public class FriendManagementService : IFriendsManagementService
	{
		// Make sure only one update promise is run at the same time, active promise should be used if exists, else a new one created and the reference should be updated.
		private RSG.Promise _activeUpdatePromise;

		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; private set; }

		[Inject]
		public IFriendshipPrizeService FriendshipPrizeService { get; private set; }

		/// <summary>
		/// Returns the live list, not a copy, so callers see later edits; a refresh or
		/// UpdateInvites swaps in a new list object.
		/// </summary>
		public List<FriendRequestData> Invites => _invites;
		public Signal<List<FriendRequestData>> InvitesChanged { get; private set; }

		public List<BasePlayer> Friends => _friends;
		public Signal<List<BasePlayer>> FriendsChanged { get; private set; }

		public Boolean IsInitialized
		{
			get; private set;
		}

		public IPromise ActiveUpdatePromise => _activeUpdatePromise;

		private List<FriendRequestData> _invites = new List<FriendRequestData>();
		private List<BasePlayer> _friends = new List<BasePlayer>();

		/// <summary>
		/// Resolved at most once; the IsInitialized check guards against resolving it twice.
		/// </summary>
		readonly Promise<IFriendsManagementService> _dataInitialized = new Promise<IFriendsManagementService>();

		[PostConstruct]
		public void PostConstruct()
		{
			FriendsChanged = new Signal<List<BasePlayer>>();
			InvitesChanged = new Signal<List<FriendRequestData>>();
		}

		public IPromise BeginDataUpdate()
		{
			// Only support single update at any given time.
			if (_activeUpdatePromise != null && _activeUpdatePromise.CurState == PromiseState.Pending)
			{
				return _activeUpdatePromise;
			}

			// Promise.All waits for both fetches; if either rejects, the combined promise rejects
			// and initialization is skipped for that run.
			return _activeUpdatePromise = Promise.All(new IPromise[]
			{
				GameServerMediatorService.RequestFriendshipInvites().Then((ServerResponseListFriendshipInvites response) => {
					// Both lists are replaced without dispatching InvitesChanged or
					// FriendsChanged.
					_invites = response.FriendRequests;
					return Promise.Resolved();
				}),
				GameServerMediatorService.RequestListFriends().Then((ServerResponseListFriends response) => {
					_friends = response.Friends;

					return Promise.Resolved();
				})
			}).Then(() =>
			{
				if (!IsInitialized)
				{
					IsInitialized = true;
					_dataInitialized.Resolve(this);
				}
			}) as RSG.Promise;
		}

		public void UpdateInvites(List<FriendRequestData> invites)
		{
			if (!AreInviteArraysEqual(_invites, invites))
			{
				_invites = invites;
				InvitesChanged.Dispatch(_invites);
			}
		}

		/// <summary>
		/// Compares only sender public ids: null and empty count as equal, differing counts as
		/// unequal, otherwise each first id must appear in the second list. Example: [A,B] vs [B,A]
		/// is equal, and so is [A,A] vs [A,B]; changed dates or NewRequest flags are not seen.
		/// </summary>
		private bool AreInviteArraysEqual(List<FriendRequestData> firstList, List<FriendRequestData> secondList)
		{
			bool arePlayerArraysEqual = true;

			if ((firstList.IsNullOrEmpty() && !secondList.IsNullOrEmpty()) || (!firstList.IsNullOrEmpty() && secondList.IsNullOrEmpty()))
			{
				arePlayerArraysEqual = false;
			}
			else if (firstList.IsNullOrEmpty() && secondList.IsNullOrEmpty())
			{
				arePlayerArraysEqual = true;
			}
			else if (firstList.Count != secondList.Count)
			{
				arePlayerArraysEqual = false;
			}
			else if (!firstList.All(originalInvite => secondList.Any(newInvite => originalInvite.Player.PublicPlayerId == newInvite.Player.PublicPlayerId)))
			{
				arePlayerArraysEqual = false;
			}

			return arePlayerArraysEqual;
		}

		public IPromise<IFriendsManagementService> DataInitialized => _dataInitialized;

		public IPromise ApproveRequest(String playerId)
		{
			return GameServerMediatorService.ApproveFriendRequest(playerId).Then(response =>
			{
				// The server call has already gone through; with no cached invites the cache and
				// prize data are left as they are.
				if (_invites.IsNullOrEmpty())
				{
					return Promise.Resolved();
				}

				var invitationFromWantedPlayer = _invites.FirstOrDefault(inv => inv.Player.PublicPlayerId == playerId);
				if (invitationFromWantedPlayer == null)
				{
					return Promise.Resolved();
				}

				_invites.Remove(invitationFromWantedPlayer);
				// The sender moves into the friends list, but only InvitesChanged is dispatched.
				_friends.Add(invitationFromWantedPlayer.Player);
				InvitesChanged.Dispatch(_invites);

				FriendshipPrizeService.UpdateClaimablePrizeData(response.ClaimableFriendsPrizes);

				return Promise.Resolved();
			});	
		}

		public IPromise IgnoreRequest(String playerId)
		{
			return GameServerMediatorService.IgnoreFriendRequest(playerId).Then(response =>
			{
				if (_invites.IsNullOrEmpty())
				{
					return Promise.Resolved();
				}

				var invitationFromWantedPlayer = _invites.FirstOrDefault(inv => inv.Player.PublicPlayerId == playerId);
				if (invitationFromWantedPlayer == null)
				{
					return Promise.Resolved();
				}

				_invites.Remove(invitationFromWantedPlayer);
				InvitesChanged.Dispatch(_invites);

				return Promise.Resolved();
			});
		}

		public IPromise DeleteFriend(String playerId)
		{
			return GameServerMediatorService.RequestBlockFriend(playerId).Then(response =>
			{
				// Removes every entry with that id and dispatches even when none matched.
				_friends.RemoveAll(friend => friend.PublicPlayerId == playerId);
				FriendsChanged.Dispatch(_friends);

				return Promise.Resolved();
			});
		}

		public IPromise SendRequest(String requestId)
		{
			// Resolves once the server answers; the caches are not touched.
			return GameServerMediatorService.RequestAddFriend(requestId).Then(response =>
			{
				return Promise.Resolved();
			});
		}

		public IPromise<ServerResponseSearchFriend> SearchPlayer(String searchCode)
		{
			return GameServerMediatorService.RequestSearchFriend(searchCode);
		}

		public bool IsFriend(BasePlayer player)
		{
			if (_friends.IsNullOrEmpty() || player == null)
			{
				return false;
			}

			// Matches by public id, not by reference.
			return _friends.Find(friend => player.PublicPlayerId == friend.PublicPlayerId) != null;
		}
	}

	/// <summary>
	/// One pending invite: the sending player, when it was created, and a new-request flag.
	/// </summary>
	public class FriendRequestData
	{
	    public FriendRequestData(){}

		public BasePlayer Player
		{
			get;
			set;
		}

		public DateTime CreateDate
		{
			get;
			set;
		}

		public Boolean NewRequest
		{
			get;
			set;
		}
	}
}

/*
 * Answers every friends request from one friends record kept inside the saved player's save. Each
 * answer starts with GetFriendsData, which reloads the saved player into _playerData and creates
 * the record on first use. The methods then change the record in place and save _playerData.
 * Approval links a friend to a prize: the first prize still Available becomes Claimable for that
 * friend, and claiming it marks it Claimed and adds its resources.
 */
using System.Collections.Generic;
using System.Linq;
using BK.FriendConnector;
using BoardKings.Economy;
using BoardKings.FriendConnector.Communication.Data;
using BoardKings.FriendConnector.Communication.Requests;
using BoardKings.FriendConnector.Communication.Responses;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
using BoardKings.Player;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// The saved player's in-game friends at the mock server: the friends, the friendship requests other players sent the
    /// player (a new player has one from each of the first two mock players), the players the player asked, and the prizes
    /// that friends bring (one after the other, each claimable once a new friend comes).
    /// </summary>
    public class MockServerFriendsData
    {
        /// <summary>
        /// Approving a request adds to this list, and blocking removes the blocked player from it.
        /// </summary>
        public List<BasePlayer> Friends = new List<BasePlayer>();
        /// <summary>
        /// Incoming requests. Approving moves one into Friends, and both ignoring and blocking
        /// remove matching entries.
        /// </summary>
        public List<FriendRequestData> Requests = new List<FriendRequestData>();
        /// <summary>
        /// Public ids the player has invited, each held at most once. MockSearchFriend reports any
        /// id listed here as Pending.
        /// </summary>
        public List<string> SentRequests = new List<string>();
        /// <summary>
        /// Kept in prize order, and each prize moves from Available to Claimable to Claimed.
        /// </summary>
        public FriendshipPrizeData Prizes;
    }

    /// <summary>
    /// The mock server's answers to the friends' requests (list, search by code, ask, approve, ignore, block) and to the
    /// friendship prizes' claim. The other players are the mock's players (FakeFacebook); a player's share code is nine
    /// digits: 100000000 for the saved player, 100000001 and on for the others.
    /// </summary>
    public partial class MockServer
    {
        /// <summary>
        /// The saved player's own code. The mock player at list index i has code SHARE_CODE_BASE +
        /// i + 1, so index 0 gets 100000001.
        /// </summary>
        private const int SHARE_CODE_BASE = 100000000;
        private const string SHARE_URL = "http://boardkings.mock/invite/";

        /// <summary>
        /// Given out one per approved friend, in this order. Their ids are friend_prize_1 to
        /// friend_prize_3 by position.
        /// </summary>
        private static readonly BKResource[] FriendshipPrizes =
        {
            new BKResource { PremiumCurrency = 25 },
            new BKResource { Keys = 500 },
            new BKResource { Energy = 20 }
        };

        /// <summary>
        /// Rebuilt on every read, so the objects are new each time. Players are therefore matched
        /// by PublicPlayerId, which is set from each fake friend's id, never by reference.
        /// </summary>
        private static List<BasePlayer> MockPlayers
        {
            get { return FakeFacebook.Friends.Select(player => new BasePlayer(player) { PublicPlayerId = player.FacebookId }).ToList(); }
        }

        private MockServerFriendsData GetFriendsData()
        {
            // Replaces _playerData on every call, so callers save through _playerData after
            // calling this.
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            if (_playerData.FriendsData == null)
            {
                // On first use there are two incoming requests, or fewer if the mock player list
                // is shorter, as Take allows, and every prize starts Available.
                _playerData.FriendsData = new MockServerFriendsData
                {
                    Requests = MockPlayers.Take(2).Select(player => new FriendRequestData { Player = player, CreateDate = System.DateTime.UtcNow, NewRequest = true }).ToList(),
                    Prizes = new FriendshipPrizeData
                    {
                        Prizes = FriendshipPrizes.Select((prize, index) => new FriendInvitePrize { Id = "friend_prize_" + (index + 1), Type = FriendInvitePrizeType.Available, Prize = prize }).ToList()
                    }
                };
                _playerData.SavePlayerData();
            }
            return _playerData.FriendsData;
        }

        private InviteMetaData GetInviteMetaData()
        {
            // Always the saved player's own code, which the share URL also ends with.
            string code = SHARE_CODE_BASE.ToString();
            return new InviteMetaData { ShareCode = code, ShareURL = SHARE_URL + code, InviteTitle = "Board Kings", InviteMessageFormat = "Play Board Kings with me: {0}" };
        }

        public ServerResponseListFriends MockListFriends(ServerRequestListFriends request)
        {
            var response = this.CreateOkResponse<ServerResponseListFriends>();
            response.Friends = GetFriendsData().Friends;
            return response;
        }

        public ServerResponseListFriendshipInvites MockListFriendshipInvites(ServerRequestListFriendshipInvites request)
        {
            var response = this.CreateOkResponse<ServerResponseListFriendshipInvites>();
            response.FriendRequests = GetFriendsData().Requests;
            return response;
        }

        // the mock player whose share code it is; none for an unknown code
        public ServerResponseSearchFriend MockSearchFriend(ServerRequestSearchFriend request)
        {
            var friends = GetFriendsData();
            var response = this.CreateOkResponse<ServerResponseSearchFriend>();
            int code;
            var players = MockPlayers;
            // With three mock players, only codes 100000001 to 100000003 are accepted; 100000002
            // maps to index 1. The player's own code, codes out of range and non-numeric input all
            // get an OK response with no FriendData.
            if (!int.TryParse(request.FriendCode, out code) || code <= SHARE_CODE_BASE || code > SHARE_CODE_BASE + players.Count)
            {
                return response;
            }

            var player = players[code - SHARE_CODE_BASE - 1];
            response.FriendData = player;
            // Friendship is checked first, so a friend who also has a pending request reads as
            // FriendAlready. A request sent in either direction makes the player Pending.
            response.FriendRequestStateType = friends.Friends.Any(friend => friend.PublicPlayerId == player.PublicPlayerId) ? FriendRequestStateType.FriendAlready
                : friends.SentRequests.Contains(player.PublicPlayerId) || friends.Requests.Any(invite => invite.Player.PublicPlayerId == player.PublicPlayerId) ? FriendRequestStateType.Pending
                : FriendRequestStateType.Invitable;
            return response;
        }

        public ServerResponseAddFriend MockInvitePlayer(ServerRequestInvitePlayer request)
        {
            var friends = GetFriendsData();
            // A repeated invite adds nothing, but the player is saved either way.
            if (!friends.SentRequests.Contains(request.PlayerPublicIdToInvite))
            {
                friends.SentRequests.Add(request.PlayerPublicIdToInvite);
            }
            _playerData.SavePlayerData();
            return this.CreateOkResponse<ServerResponseAddFriend>();
        }

        // the request's player becomes a friend, and the next prize waiting for a friend becomes claimable with them
        public ServerResponseApproveFriendRequest MockApproveFriendRequest(ServerRequestApproveFriendRequest request)
        {
            var friends = GetFriendsData();
            var response = this.CreateOkResponse<ServerResponseApproveFriendRequest>();
            // For an unknown id nothing changes, yet the response still lists the prizes that are
            // claimable.
            var invite = friends.Requests.FirstOrDefault(item => item.Player.PublicPlayerId == request.PlayerPublicIdToApprove);
            if (invite != null)
            {
                friends.Requests.Remove(invite);
                friends.Friends.Add(invite.Player);
                response.NewFriend = invite.Player;
                // Once no prize is left Available, a new friend brings no prize.
                var prize = friends.Prizes.Prizes.FirstOrDefault(item => item.Type == FriendInvitePrizeType.Available);
                if (prize != null)
                {
                    prize.Type = FriendInvitePrizeType.Claimable;
                    prize.Player = invite.Player;
                    prize.RoleOfPlayer = FriendInviteRole.Invitee;
                }
                _playerData.SavePlayerData();
            }
            // Includes prizes from earlier friends that haven't been claimed yet, not only this
            // friend's prize.
            response.ClaimableFriendsPrizes = friends.Prizes.Prizes.Where(item => item.Type == FriendInvitePrizeType.Claimable).ToList();
            return response;
        }

        public ServerResponseIgnoreFriendRequest MockIgnoreFriendRequest(ServerRequestIgnoreFriendRequest request)
        {
            var friends = GetFriendsData();
            var response = this.CreateOkResponse<ServerResponseIgnoreFriendRequest>();
            // True when at least one request matched; the player is saved either way.
            response.IgnoreSucceed = friends.Requests.RemoveAll(item => item.Player.PublicPlayerId == request.PlayerPublicIdToIgnore) > 0;
            _playerData.SavePlayerData();
            return response;
        }

        public ServerResponseBlockPlayer MockBlockPlayer(ServerRequestBlockPlayer request)
        {
            var friends = GetFriendsData();
            // Entries in SentRequests and any prize already tied to this player are left as they
            // are.
            friends.Friends.RemoveAll(friend => friend.PublicPlayerId == request.PlayerPublicIdToBlock);
            friends.Requests.RemoveAll(item => item.Player.PublicPlayerId == request.PlayerPublicIdToBlock);
            _playerData.SavePlayerData();
            var response = this.CreateOkResponse<ServerResponseBlockPlayer>();
            // The blocked id is sent back in PlayerPublicIdToIgnore.
            response.PlayerPublicIdToIgnore = request.PlayerPublicIdToBlock;
            return response;
        }

        // a claimable prize's resources go to the player and the prize is claimed; any other prize gives nothing
        public ServerResponseClaimFriendPrize MockClaimFriendPrize(ServerRequestClaimFriendPrize request)
        {
            var friends = GetFriendsData();
            var response = this.CreateOkResponse<ServerResponseClaimFriendPrize>();
            // Matches the id and the Claimable state together, so an unknown, Available or Claimed
            // prize gives nothing. Claiming friend_prize_1 twice adds its 25 PremiumCurrency only
            // once.
            var prize = friends.Prizes.Prizes.FirstOrDefault(item => item.Id == request.PrizeId && item.Type == FriendInvitePrizeType.Claimable);
            if (prize != null)
            {
                prize.Type = FriendInvitePrizeType.Claimed;
                _playerData.PlayerData.Resources += prize.Prize;
                response.DeltaResources = prize.Prize;
                _playerData.SavePlayerData();
            }
            // Set whether or not a prize was claimed, so a claim that gives nothing still reports
            // the player's resources, and DeltaResources stays unset.
            response.CurrentResources = _playerData.PlayerData.Resources.Clone();
            response.FriendshipPrizeData = friends.Prizes;
            return response;
        }
    }
}

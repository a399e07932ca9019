/*
 * Keeps the local player's friends in a dictionary keyed by Facebook id, so a repeated update for
 * the same id replaces the stored player instead of adding another. Friends with no Facebook id
 * are rejected and logged. IsFriend treats a null player or an empty id as not a friend. The
 * logger is fetched in the post-construct step, which must run before UpdateFriend can report a
 * rejected friend.
 */
using System.Collections.Generic;
using BoardKings.Logs;
using MideRel.Extensions;
using MideRel.Logs;

namespace BoardKings.Player.Friends
{
	public class LocalPlayerPlayingFriendsModel : ILocalPlayerPlayingFriendsModel
	{
		private const string LOGGER_PREFIX = "PlayingFriendsModel";
		
		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		private IJellyLogger _logger;
		private Dictionary<string, BasePlayer> _friendByFacebookId = new Dictionary<string, BasePlayer>();

		[PostConstruct]
		public void Initialize()
		{
			_logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
		}

		public int FriendCount
		{
			get { return _friendByFacebookId.Count; }
		}

		public void ClearFriends()
		{
			_friendByFacebookId.Clear();
		}

		public bool TryGetByFacebookId(string facebookId, out BasePlayer friendBasePlayer)
		{
			return _friendByFacebookId.TryGetValue(facebookId, out friendBasePlayer);
		}

		public void UpdateFriend(BasePlayer friendBasePlayer)
		{
			if(string.IsNullOrEmpty(friendBasePlayer.FacebookId))
			{
				_logger.Log("Cannot handle friends with no facebookId", LogLevelType.Error);
				return;
			}
			
			_friendByFacebookId[friendBasePlayer.FacebookId] = friendBasePlayer;
		}

		public ICollection<BasePlayer> GetFriendsCollection()
		{
			// Returns the dictionary's live value collection, so later updates and clears show
			// through it.
			return _friendByFacebookId.Values;
		}
		
		public bool IsFriend(BasePlayer player)
		{
			if(player == null || player.FacebookId.IsNullOrEmpty())
			{
				return false;
			}
			
			return _friendByFacebookId.ContainsKey(player.FacebookId);
		}
	}
}

/*
 * Store of the local player's friends as BasePlayer entries, with lookup by Facebook id, update,
 * clear, the full collection and a membership test.
 */
using System.Collections.Generic;
using BoardKings.Player;

namespace BoardKings.Player.Friends
{
	public interface ILocalPlayerPlayingFriendsModel
	{
		int FriendCount { get; }

		bool TryGetByFacebookId( string facebookId, out BasePlayer friendBasePlayer );

		void UpdateFriend( BasePlayer friend );

		void ClearFriends();

		ICollection<BasePlayer> GetFriendsCollection();

		bool IsFriend( BasePlayer player );
	}
}

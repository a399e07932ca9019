/*
 * Data source for the manage friends list, indexed separately for pending invites and for friends.
 * It gives counts, names, profile sprites delivered through callbacks, a Facebook check per friend
 * and a Facebook item flag, plus handlers for ignore, accept, remove and Facebook login clicks.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.ManageFriends
{
    public interface IManageFriendsListDelegate
    {
		bool ShouldDisplayFacebookItem { get; }
		int PendingInvitesCount { get; }
		int FriendsCount { get; }


		void ProfilePictureForPendingInvite(int requestIndex, Action<Sprite> callback);
		void ProfilePictureForFriend(int friendIndex, Action<Sprite> callback);

		string NameForPendingInvite(int requestIndex);
		string NameForFriend(int friendIndex);

		bool IsFriendFacebook(int friendIndex);

		void IgnorePendingInviteClicked(int requestIndex);
		void AcceptPendingInviteClicked(int requestIndex);
		void RemoveFriendClicked(int friendIndex);
		void LoginToFacebookClicked();
	}
}

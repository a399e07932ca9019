/*
 * Contract for friend-invite state: invitable friends are loaded from a FacebookFullUserData, with
 * a flag to reset past invites. Friends are handled as string ids for staging, saving and
 * deleting, and the model holds BKResource invite rewards, an int energy bonus and invite-all
 * flags.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.External.Facebook.Data;
using MideRel.Facebook.DataTypes.Json;

namespace BoardKings.GUI.Invite{
	public interface IInvitableFriendsModel {
		List<FacebookFriend> InvitableFriends { get; }

		List<string> CurrentFriendsIDsToInvite { get; }

		int AlreadyInvitedFriendsCount { get; }

		bool AlreadyInvitedAllToday { get; }

		int InviteBonusEnergy { get; }

		BKResource InviteAllBonus { get; }

		bool DidInviteAll { get; }

		void LoadFacebookFriends(FacebookFullUserData fullUserData, bool resetPastInvites);

		void SetInviteFriendReward(BKResource bonusResources);

		void SetInviteAllFriendsReward(BKResource bonusResources);

		void SaveFriends(List<string> friendsToSaveByID);

		void StageFriendsForInvitation(List<string> invitedFriendsIDs);

		void SetAlreadyInvitedAllState();

		void DeleteSavedFriends();
	}
}

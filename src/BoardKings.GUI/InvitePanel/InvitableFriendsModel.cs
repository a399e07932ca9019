/*
 * Holds the invite panel's state: friends still invitable, IDs staged for invitation, names
 * already invited, and the reward values. Loaded friends are filtered against invited names saved
 * under one persistence key. SaveFriends appends newly invited names to that saved list and
 * removes them from the invitable list. Saved records are matched by friend name, while invites
 * arrive as scoped IDs and are translated to names through the current invitable list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.Invite.Communication;
using MideRel.Extensions;
using MideRel.Facebook.DataTypes.Json;
using MideRel.SaveManger;
using BoardKings.Economy;
using LitJson;
using BoardKings.GUI.Invite.Signals;
using BoardKings.External.Facebook.Data;

namespace BoardKings.GUI.Invite{
	public class InvitableFriendsModel : IInvitableFriendsModel {
		private const string PLAYERPREFS_FRIENDS_INVITED = "SavedInvitedFriendsNames";

		private bool _alreadyInvitedAllToday;
		private List<FacebookFriend> _invitableFriends = new List<FacebookFriend>();
		private List<string> _currentFriendsIDsToInvite = new List<string>();
		private List<string> _alreadyInvitedFriendsNames = new List<string>();
		private BKResource _inviteAllBonus;
		private int _inviteBonusEnergy;

		public InvitableFriendsModel(){
		}

		public List<FacebookFriend> InvitableFriends {
			get {
				return _invitableFriends;
			}
		}

		public List<string> CurrentFriendsIDsToInvite {
			get {
				return _currentFriendsIDsToInvite;
			}
		}

		public int AlreadyInvitedFriendsCount {
			get {
				return _alreadyInvitedFriendsNames.Count;
			}
		}

		public bool AlreadyInvitedAllToday {
			get {
				return _alreadyInvitedAllToday;
			}
		}

		public int InviteBonusEnergy {
			get {
				return _inviteBonusEnergy;
			}
		}

		public BKResource InviteAllBonus {
			get {
				return _inviteAllBonus;
			}
		}

		public void LoadFacebookFriends(FacebookFullUserData fullUserData, bool resetPastInvites){

			// Without invitable-friends data, the previous list and saved names stay as they are.
			if(fullUserData.InvitableFriends == null){
				return;
			}

			_invitableFriends = fullUserData.InvitableFriends.Friends.ToList();

			// Resetting deletes the saved key without loading it; otherwise the saved names are
			// loaded and removed from the fresh list.
			if(resetPastInvites){
				DeleteSavedFriends();
			}else{
				TrimInvitedFriendsSaved();
			}
		}

		public void SetInviteFriendReward(BKResource bonusResources){
			// Only the energy amount of the resource is kept.
			_inviteBonusEnergy = bonusResources.Energy;
		}
		public void SetInviteAllFriendsReward(BKResource bonusResources){
			_inviteAllBonus = bonusResources;
		}

		private void TrimInvitedFriendsSaved(){

					_alreadyInvitedFriendsNames = JellySaveManager.Load<List<string>>(PLAYERPREFS_FRIENDS_INVITED, new List<string>());
					TrimAlreadyInvitedFriends(_alreadyInvitedFriendsNames);
		}

		private void TrimAlreadyInvitedFriends(List<string> invitedFriends){
			if(invitedFriends.IsNullOrEmpty()){
				return;
			}
			// Each saved name removes at most one friend, the first with that exact name; names
			// with no match are ignored.
			foreach(string savedInvitedFriend in invitedFriends){
				FacebookFriend savedFriend = _invitableFriends.Find(x=>x.Name == savedInvitedFriend);
				if(savedFriend != null){
					_invitableFriends.Remove(savedFriend);}
			}
		}

		public void SaveFriends(List<string> friendsToSaveByID){

			if(friendsToSaveByID.IsNullOrEmpty()){
				return;
			}

			// IDs are translated before trimming because translation looks friends up in the
			// invitable list, which trimming shrinks.
			List<string> friendsToSave = TranslateFriendsIDsToNames(friendsToSaveByID);
			TrimAlreadyInvitedFriends(friendsToSave);
			_alreadyInvitedFriendsNames.AddRange(friendsToSave);
			JellySaveManager.SaveObject(PLAYERPREFS_FRIENDS_INVITED, _alreadyInvitedFriendsNames, false);
		}

		public void StageFriendsForInvitation(List<string> invitedFriendsIDs){
			// Merging through a HashSet drops IDs already staged by earlier calls; the resulting
			// order follows the set, not the call order.
			HashSet<string> friendsIDHashSet = new HashSet<string>(_currentFriendsIDsToInvite);
			friendsIDHashSet.UnionWith(invitedFriendsIDs);
			_currentFriendsIDsToInvite = friendsIDHashSet.ToList();
		}

		public bool DidInviteAll{
			get{ 
				// True only once the invitable list is empty and at least one name has been
				// recorded as invited, so an empty list with no recorded invites does not count.
				return _invitableFriends.Count == 0 && _alreadyInvitedFriendsNames.Count != 0;
			}
		}

		public void SetAlreadyInvitedAllState(){
			_alreadyInvitedAllToday = true;
		}

		public void DeleteSavedFriends(){
			JellySaveManager.DeleteKey(PLAYERPREFS_FRIENDS_INVITED, false);
		}

		private List<string> TranslateFriendsIDsToNames(List<string> friendsIDsList){
			List<string> friendNameList = new List<string>();
			foreach(string friendID in friendsIDsList){
				FacebookFriend f = InvitableFriends.Find(x=> x.ScopedId == friendID);
				if(f != null){
					friendNameList.Add(f.Name);
				}
			}
			return friendNameList;
		}
	}
}

/*
 * Renders one row of the invitable-friends scroll list and mirrors its friend's selection state.
 * Setup binds the row to an InvitableFriendData, subscribes to that data's OnSelectedChanged event
 * and fills in name, avatar and bonus text. OnSelectClicked toggles the data, and the event then
 * drives the selected or unselected look. Reset clears the row's look before the provider returns
 * it to its pool, and a later Setup detaches the old data before binding new data.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Player.Profile;
using BoardKings.Utils;
using MideRel.UI.DynamicScrollList;
using BoardKings.GUI.Base;

namespace BoardKings.GUI.Invite{
	public class InvitableFriendsListItem : BasePlayerUIView, IDynamicListItem {

		public RectTransform RectTransform{
			get{
				return this.CachedRectTransform; }
		}

		[SerializeField]
		Image _inviteIconSelected;

		[SerializeField]
		Text _bonusResourceText;

		[SerializeField]
		Image _bonusResourceImage;

		[SerializeField]
		Color32 _unSelectedColor;

		[SerializeField]
		Color32 _selectedColor;

		private InvitableFriendData _currentFriendData;

		public void Setup(InvitableFriendData friend,  IProfilePictureProvider profilePictureProvider, string inviteBonus){

			// Starts from the unselected look so a reused row never shows a previous friend's
			// selection; the selected look is reapplied at the end if this friend is already
			// selected.
			ApplyUnselectedToItem();

			// Detaching from the previous data keeps its later selection changes from repainting
			// this row once it shows another friend.
			if(_currentFriendData != null){
				_currentFriendData.OnSelectedChanged.RemoveListener(OnFriendIsSelectedChanged);
			}

			_currentFriendData = friend;
			_currentFriendData.OnSelectedChanged.AddListener(OnFriendIsSelectedChanged);


			string pictureURL = friend.Friend.PictureData.Data.Url;
			string name = ReverseNameIfRTL(friend.Friend.Name);


			IProfilePictureLoader profilePicLoader = profilePictureProvider.GetProfilePictureLoader(pictureURL);
			Sprite defaultSprite = profilePictureProvider.DefaultAvatar;
			SetupNameAndProfilePicture(name, profilePicLoader, defaultSprite);

			_bonusResourceText.text = inviteBonus;


			if(_currentFriendData.IsSelected){
				ApplySelectedToItem();
			}
		}
		private string ReverseNameIfRTL(string friendName)
		{
			return RTLHelper.ReverseIfRTL(friendName);
		}
		public void Reset(){
			this._inviteIconSelected.gameObject.SetActive(false);
			this._bonusResourceText.text = null;
			SetItemColorToUnselected();
			ResetNameAndProfilePicture();
		}
		public void OnSelectClicked(){
			// Changes only the data; the row repaints through OnFriendIsSelectedChanged when the
			// data raises OnSelectedChanged.
			_currentFriendData.IsSelected = !_currentFriendData.IsSelected;
		}
		public void OnFriendIsSelectedChanged(){
			if(_currentFriendData.IsSelected){
				ApplySelectedToItem();
			}else{
				ApplyUnselectedToItem();
			}
		}
		public void OnListItemClick(){
		}
		public void OnSelected(){
			ApplySelectedToItem();
		}
		public void OnUnselected(){
			ApplyUnselectedToItem();
		}
		private void ApplyUnselectedToItem(){
				SetItemColorToUnselected();
				if(_inviteIconSelected.IsActive()){
					_inviteIconSelected.gameObject.SetActive(false);
				}
		}
		private void ApplySelectedToItem(){
			SetItemColorToSelected();
			if(!_inviteIconSelected.IsActive()){
				_inviteIconSelected.gameObject.SetActive(true);
			}
		}
		private void SetItemColorToUnselected(){
			_profileName.color = this._unSelectedColor;
			_bonusResourceText.color = this._unSelectedColor;
			_bonusResourceImage.color = this._unSelectedColor;
		}
		private void SetItemColorToSelected(){
			_profileName.color = this._selectedColor;
			_bonusResourceText.color = this._selectedColor;
			_bonusResourceImage.color = this._selectedColor;
		}
				
	}
}

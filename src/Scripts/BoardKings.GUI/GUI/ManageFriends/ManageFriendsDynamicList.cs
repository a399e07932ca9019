/*
 * Builds the manage-friends scroll list by acting as its own item provider, laying rows out as an
 * optional Facebook login row, an invites header plus invite rows, then a friends header plus
 * friend rows. Count derives the total from the delegate and records which headers exist, and
 * CreateItem reuses that record to map each flat index to a section. Login and header rows are
 * fixed scene objects shown on demand, while invite and friend rows are instantiated from prefabs
 * and wired to the delegate through signals that DisposeItem removes again.
 */
using MideRel.UI.DynamicScrollList;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.ManageFriends
{
    public class ManageFriendsDynamicList : BaseDynamicScrollList<BaseManageFriendsListItem>, IDynamicListProvider<BaseManageFriendsListItem>
    {

        #region -- Exposed to Editor

        [SerializeField] [Tooltip("The height / spacing between items (in a vertical list)")]
        private float _itemHeight = 30;

        [SerializeField]
        private BaseManageFriendsListItem _facebookLoginItem;
        [SerializeField]
        private BaseManageFriendsListItem _pendingInvitesHeader;
        [SerializeField]
        private BaseManageFriendsListItem _friendsHeader;

        [SerializeField] 
        private GameObject _pendingInvitesItemPrefab;
        [SerializeField]
        private GameObject _friendItemPrefab;

        #endregion

        /// <summary>
        /// Source of all counts, names, pictures and click handling; it must be set before items
        /// are created, since CreateItem reads it without a null check.
        /// </summary>
        public IManageFriendsListDelegate Delegate { get; set; }
        public float ItemHeight
        {
            get { return _itemHeight; }
        }

        public float ItemWidth { get; private set; }

        public event Action<int> DisposeRequest;

        public override void Setup(IDynamicListProvider<BaseManageFriendsListItem> provider)
        {
            // The fixed rows start hidden; CreateItem switches on whichever ones the current
            // layout uses.
            _facebookLoginItem.gameObject.SetActive(false);
            _friendsHeader.gameObject.SetActive(false);
            _pendingInvitesHeader.gameObject.SetActive(false);
            base.Setup(provider);
        }

        // Provides the number of list items that should be displayed.
        public int Count
        {
            get
            {
                if (Delegate == null)
                {
                    return 0;
                }
                var itemCount = Delegate.FriendsCount + Delegate.PendingInvitesCount;
                if (Delegate.ShouldDisplayFacebookItem)
                {
                    itemCount++;
                }
                // Side effect: caches header visibility that CreateItem reads, so Count must be
                // evaluated before items are created after the data changes.
                _showFriendsHeader = Delegate.FriendsCount > 0;
                if (_showFriendsHeader)
                {
                    itemCount++;
                }
                _showInvitesHeader = Delegate.PendingInvitesCount > 0;
                if (_showInvitesHeader)
                {
                    itemCount++;
                }
                return itemCount;
            }
        }

        private bool _showFriendsHeader;
        private bool _showInvitesHeader;
        
        public BaseManageFriendsListItem CreateItem(int index)
        {
            var localFbIndex = Delegate.ShouldDisplayFacebookItem ? 1 : 0;
            var localFriendStartIndex = localFbIndex + Delegate.PendingInvitesCount + (_showInvitesHeader ? 1 : 0);

            // With the login row shown, localFbIndex is 1 and index 0 is the login row; without it
            // the check compares against -1 and never matches. Example: login row, 2 invites and 3
            // friends give Count 8 and a friend start of 4, so index 1 is the invites header, 2-3
            // are invites 0-1, 4 is the friends header, and 5-7 are friends 0-2.
            var isFacebookItem = index == localFbIndex - 1;
            if (isFacebookItem)
            {
                _facebookLoginItem.gameObject.SetActive(true);
                return _facebookLoginItem;
            }
            var isInviteItem = index < localFriendStartIndex;

            // The prefab is instantiated before the header check and destroyed again when the
            // index turns out to be a header.
            var newGo = Instantiate(isInviteItem ? _pendingInvitesItemPrefab : _friendItemPrefab);
            var listItem = newGo.GetComponent<BaseManageFriendsListItem>();
            if (isInviteItem)
            {
                // Throws if the invite prefab's row component is not a PendingInviteListItem.
                var inviteItem = (PendingInviteListItem)listItem;
                var localInviteIndex = index - localFbIndex;
                // Local index 0 is the section header, so the row data uses localInviteIndex - 1.
                if (localInviteIndex == 0)
                {
                    Destroy(newGo);
                    _pendingInvitesHeader.gameObject.SetActive(true);
                    return _pendingInvitesHeader;
                }
                InitializeInviteItem(inviteItem, localInviteIndex - 1);
            }
            else
            {
                var friendItem = (FriendListItem)listItem;
                var localFriendIndex = index - localFriendStartIndex;
                // Local index 0 is the friends header, so friend data uses localFriendIndex - 1.
                if (localFriendIndex == 0)
                {
                    Destroy(newGo);
                    _friendsHeader.gameObject.SetActive(true);
                    return _friendsHeader;
                }
                InitializeFriendItem(friendItem, localFriendIndex - 1);
            }

            return newGo.GetComponent<BaseManageFriendsListItem>();
        }

        private void InitializeFriendItem(FriendListItem friendItem, int friendIndex)
        {
            friendItem.XButtonVisible = false;
            friendItem.PlayerName = Delegate.NameForFriend(friendIndex);
            // Tapping a row toggles its own delete button and hides the delete buttons of every
            // other active friend row under this list.
            friendItem.FriendItemClickedSignal.AddListener(() =>
            {
                foreach (var item in transform.GetComponentsInChildren<FriendListItem>())
                {
                    if (item != friendItem)
                        item.XButtonVisible = false;
                }
                friendItem.XButtonVisible = !friendItem.XButtonVisible;
            });
            // friendIndex is captured at creation, so it refers to the friends order at that time.
            friendItem.DeleteClickedSignal.AddListener(() =>
            {
                Delegate.RemoveFriendClicked(friendIndex);
            });

            // The sprite arrives through a callback and may be applied after the row is already
            // shown.
            Delegate.ProfilePictureForFriend(friendIndex, (sprite) =>
            {
                friendItem.Sprite = sprite;
            });

            friendItem.FacebookIconVisible = Delegate.IsFriendFacebook(friendIndex);
        }

        private void InitializeInviteItem(PendingInviteListItem inviteItem, int inviteIndex)
        {
            inviteItem.PlayerName = Delegate.NameForPendingInvite(inviteIndex);
            inviteItem.AcceptClickedSignal.AddListener(() =>
            {
                Delegate.AcceptPendingInviteClicked(inviteIndex);
            });
            inviteItem.IgnoreClickedSignal.AddListener(() =>
            {
                Delegate.IgnorePendingInviteClicked(inviteIndex);
            });

            Delegate.ProfilePictureForPendingInvite(inviteIndex, (sprite) =>
            {
                inviteItem.Sprite = sprite;
            });
        }

        public void DisposeItem(BaseManageFriendsListItem item)
        {
            item.gameObject.SetActive(false);
            // Exact type checks: only these two row classes have listeners removed, while the
            // login and header rows are just deactivated.
            if (item.GetType() == typeof(PendingInviteListItem))
            {
                var inviteItem = item as PendingInviteListItem;
                inviteItem.AcceptClickedSignal.RemoveAllListeners();
                inviteItem.IgnoreClickedSignal.RemoveAllListeners();
            }
            else if (item.GetType() == typeof(FriendListItem))
            {
                var friendItem = item as FriendListItem;
                friendItem.DeleteClickedSignal.RemoveAllListeners();
                friendItem.FriendItemClickedSignal.RemoveAllListeners();
            }
        }

        public void DidClickLoginToFacebook()
        {
            Delegate.LoginToFacebookClicked();
        }
    }
}

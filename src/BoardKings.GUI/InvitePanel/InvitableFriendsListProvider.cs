/*
 * Feeds InvitableFriendsListItem rows to a dynamic scroll list from a list of InvitableFriendData.
 * Rows come from a pool for the prefab: CreateItem takes one and binds the friend at the given
 * index, and DisposeItem resets it and hands it back. Item size is read once from the prefab's
 * RectTransform.
 */
using UnityEngine;
using System.Collections.Generic;
using BoardKings.Player.Profile;
using MideRel.UI.DynamicScrollList;
using BoardKings.External.Facebook.Data;

namespace BoardKings.GUI.Invite{
	public class InvitableFriendsListProvider : IDynamicListProvider<InvitableFriendsListItem> {
		private const string INVITE_BONUS_FORMAT = "+ {0}";
		private readonly List<InvitableFriendData> _fbInvitiableFriendsList;
		private IProfilePictureProvider _profilePictureProvider;
		private GameObject _prefab;
		private FastPool _fastPool;
		private string _inviteBonus = string.Empty;

		public InvitableFriendsListProvider(GameObject prefab, List<InvitableFriendData> fbInvitiableFriendsList, IProfilePictureProvider profilePictureProvider, int inviteBonus) {
			this._prefab = prefab;
			this._fbInvitiableFriendsList = fbInvitiableFriendsList;
			this._profilePictureProvider = profilePictureProvider;
			_fastPool = FastPoolManager.GetPool(this._prefab, true);
			// Formats the bonus once for all rows, so 5 becomes "+ 5".
			_inviteBonus = string.Format(INVITE_BONUS_FORMAT, inviteBonus);
			Rect itemRect = prefab.GetComponent<RectTransform>().rect;
			ItemWidth = itemRect.width;
			ItemHeight = itemRect.height;
		}

		public float ItemWidth { get; private set; }

		public float ItemHeight { get; private set; }

		public InvitableFriendsListItem CreateItem(int index){
			
			InvitableFriendsListItem item = _fastPool.FastInstantiate<InvitableFriendsListItem>(null);
			// The index must lie in 0..Count-1, since the list is read directly.
			InvitableFriendData friend = this._fbInvitiableFriendsList[index];
			item.Setup(friend, _profilePictureProvider, _inviteBonus);

			return item;
		}
		public void DisposeItem(InvitableFriendsListItem item){
			// Reset runs first so the pooled row carries no text, colors or picture into its next
			// use.
			item.Reset();
			_fastPool.FastDestroy(item.RectTransform);
		}
		public int Count{
			get{
				return this._fbInvitiableFriendsList.Count;
			}
		}
	}
}

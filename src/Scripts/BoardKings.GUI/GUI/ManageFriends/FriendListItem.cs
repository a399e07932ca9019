/*
 * Friend row that turns button presses into signals and exposes toggles for its delete button and
 * Facebook badge; the list attaches listeners to both signals when it builds the row and removes
 * them on dispose.
 */
using MideRel.UI.DynamicScrollList;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.ManageFriends
{
    public class FriendListItem : BaseManageFriendsListItem
    {
        [SerializeField] private GameObject _xButton;
        [SerializeField] private GameObject _fbIcon;

        /// <summary>
        /// Created once per instance and never replaced, so listeners stay attached until
        /// RemoveAllListeners is called.
        /// </summary>
        public readonly Signal DeleteClickedSignal = new Signal();
        public readonly Signal FriendItemClickedSignal = new Signal();

        public void OnDeleteClicked()
        {
            DeleteClickedSignal.Dispatch();
        }

        public bool FacebookIconVisible
        {
            get { return _fbIcon.activeSelf; }
            set { _fbIcon.SetActive(value); }
        }

        public void OnItemClicked()
        {
            FriendItemClickedSignal.Dispatch();
        }

        public bool XButtonVisible
        {
            get { return _xButton.activeSelf; }
            set { _xButton.SetActive(value); }
        }
    }
}

/*
 * Screen view for managing friends. Initialize gives the dynamic list its data provider and
 * chooses between the list and an empty state. It also shows the Facebook login button when the
 * provider asks for it. AdjustUIToScreenSize moves the list's top edge to follow the screen's top
 * padding. The invite and search handlers only dispatch signals, so listeners on those signals
 * decide what the buttons do.
 */
using Utils.GUI;

namespace BoardKings.GUI.ManageFriends
{
    using UnityEngine;
    using strange.extensions.mediation.impl;
    using strange.extensions.signal.impl;

    public class ManageFriendsView : View, IScreenUIAdjustable
    {
        private const float TOP_MARGIN = 175f;

        [SerializeField] ManageFriendsDynamicList _list = null;
        [SerializeField] GameObject _incentivizeText = null;
        [SerializeField] GameObject _emptyState = null;
        [SerializeField] GameObject _loginToFBButton = null;
        [SerializeField] RectTransform _verticalLayoutRect = null;

        public bool ShowIncentivizeText
        {
            get { return _incentivizeText.activeSelf; }
            set { _incentivizeText.SetActive(value); }
        }

        public readonly Signal InviteClickedSignal = new Signal();
        public readonly Signal SearchClickedSignal = new Signal();

        /// <summary>
        /// The delegate is assigned before ForceRefresh so the refresh reads from the new provider.
        /// The empty state shows only when both counts are zero; for example, 0 friends and 1
        /// pending invite still shows the list.
        /// </summary>
        public void Initialize(IManageFriendsListDelegate dataProvider)
        {
            _list.Delegate = dataProvider;
            _list.ForceRefresh();
            _list.Setup(_list);

            var noFriendsOrPendingInvites = dataProvider.FriendsCount == 0 && dataProvider.PendingInvitesCount == 0;
            _emptyState.SetActive(noFriendsOrPendingInvites);
            _list.gameObject.SetActive(!noFriendsOrPendingInvites);

            _loginToFBButton.SetActive(dataProvider.ShouldDisplayFacebookItem);
        }

        /// <summary>
        /// With a TopPadding of 40, the top offset becomes 40 - 175 = -135, so the layout's top
        /// edge sits 135 units below its top anchor.
        /// </summary>
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            //move list to top of safe area 
            //magic number is fine tuned to match
            //fb banner height difference
            _verticalLayoutRect.offsetMax = new Vector2(_verticalLayoutRect.offsetMax.x, canvasScreenManager.TopPadding - TOP_MARGIN);
        }

        public void InviteClicked()
        {
            InviteClickedSignal.Dispatch();
        }

        public void SearchClicked()
        {
            SearchClickedSignal.Dispatch();
        }
    }
}

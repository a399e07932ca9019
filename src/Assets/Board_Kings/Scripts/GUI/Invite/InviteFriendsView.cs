/*
 * Draws the invite-friends screen: the player's share code, the pending-invite badge and one row
 * for each friendship prize. Prize rows are cloned from a hidden template, and the list is grown
 * or shrunk to match the prize count each time prizes are initialized. Button presses are only
 * turned into signals, which the mediator handles. After the rows are set up, the scroller is
 * offset past the leading run of already claimed prizes.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
using BoardKings.Player.Profile;
using BoardKings.Utils;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.Invite
{
    public class InviteFriendsView : View, IScreenUIAdjustable
    {
        /// <summary>
        /// Shows the share code as three groups of three characters.
        /// </summary>
        private const string CODE_FORMAT = "MY CODE {0}-{1}-{2}";
        private const string ELEMENT_NAME_FORMAT = "Prize Element #{0}";
        /// <summary>
        /// Used once the count passes MAX_INVITES_SHOW. The plus is appended to the actual count,
        /// e.g. 120 shows as "120+".
        /// </summary>
        private const string MAX_INVITES_FORMAT = "{0}+";
        private const int MAX_INVITES_SHOW = 99;
        private const float SCROLL_TOP_MARGIN = 24f;

        [SerializeField] private Text _codeLabel;
        [SerializeField] private Transform _prizesContainer;
        [SerializeField] private InvitePrizeElement _originalPrizeObject;
        [SerializeField] private InvitePanelScroller _panelScroller;
        [SerializeField] private Text _pendingCounter;
        [SerializeField] private RectTransform _panelScrollerContainerRect;

        /// <summary>
        /// Live prize rows, in prize order. A row's position in this list is its displayed number
        /// minus one.
        /// </summary>
        private List<InvitePrizeElement> _invitePrizeElements = new List<InvitePrizeElement>();
        /// <summary>
        /// Kept so PressedCode can open the keyboard prefilled with the code.
        /// </summary>
        private string _shareCode;

        public readonly Signal InvitePressedSignal = new Signal();
        public readonly Signal SearchPressedSignal = new Signal();
        public readonly Signal ManagePressedSignal = new Signal();
        public readonly Signal<string> ClaimPrizePressedSignal = new Signal<string>();

        public void InitializeFriendship(InviteMetaData friendshipData, int pendingInvites)
        {
            if (friendshipData == null)
            {
                return;
            }

            _shareCode = friendshipData.ShareCode;
            // The share code must hold at least nine characters, or Substring throws before the
            // label is set.
            _codeLabel.text = string.Format(CODE_FORMAT, friendshipData.ShareCode.Substring(0, 3),
                friendshipData.ShareCode.Substring(3, 3), friendshipData.ShareCode.Substring(6, 3));
            // The badge is hidden at zero, but its text is still set.
            _pendingCounter.gameObject.SetActive(pendingInvites > 0);
            _pendingCounter.text = pendingInvites > MAX_INVITES_SHOW
                ? string.Format(MAX_INVITES_FORMAT, pendingInvites.ToString())
                : pendingInvites.ToString();
        }

        public void InitializePrizes(FriendshipPrizeData prizeData, IProfilePictureProvider profilePictureProvider)
        {
            // The template stays hidden even when there is no prize data, so it never shows as a
            // row of its own.
            _originalPrizeObject.gameObject.SetActive(false);
            if (prizeData == null || prizeData.Prizes == null)
            {
                return;
            }

            SetupPrizeObjects(prizeData);

            // The flag is passed to a row before it is updated for that row. As a result the first
            // Available prize gets false and shows its invite button, and every later Available
            // prize gets true.
            bool isFirstAvailablePassed = false;
            int amountOfClaimedPrizes = 0;
            // Counts only the leading run of Claimed prizes. For Claimed, Claimed, Claimable,
            // Claimed the count is 2, and this value decides how far the list scrolls on open.
            bool shouldStillLookForPrizeClaimed = true;
            for (int index = 0; index < prizeData.Prizes.Count; index++)
            {
                // Safe to index because SetupPrizeObjects has just made the row count equal the
                // prize count.
                var element = _invitePrizeElements[index];
                element.Initialize(prizeData.Prizes[index], index + 1, profilePictureProvider, isFirstAvailablePassed);
                if (prizeData.Prizes[index].Type == FriendInvitePrizeType.Available)
                {
                    isFirstAvailablePassed = true;
                }

                if (shouldStillLookForPrizeClaimed)
                {
                    if (prizeData.Prizes[index].Type == FriendInvitePrizeType.Claimed)
                    {
                        amountOfClaimedPrizes++;
                    }
                    else
                    {
                        shouldStillLookForPrizeClaimed = false;
                    }
                }
            }

            _panelScroller.SetArtificialScrollOffset(amountOfClaimedPrizes);
        }

        /// <summary>
        /// Redraws only the first row whose id matches. Passing false means that, if the prize is
        /// now Available, its invite button shows.
        /// </summary>
        public void ChangePrize(FriendInvitePrize prize, IProfilePictureProvider profilePictureProvider)
        {
            for (int index = 0; index < _invitePrizeElements.Count; index++)
            {
                if (_invitePrizeElements[index].PrizeId == prize.Id)
                {
                    _invitePrizeElements[index].Initialize(prize, index + 1, profilePictureProvider, false);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the world origin when no row has that id, so an effect for an unknown prize
        /// spawns there.
        /// </summary>
        public Vector3 GetSFXPosition(string prizeId)
        {            
            var prizeElement = _invitePrizeElements.Find(element => { return element.PrizeId == prizeId; });
            if (prizeElement != null)
            {                
                return prizeElement.GetSFXPosition();
            }

            return Vector3.zero;
        }

        /// <summary>
        /// First trims surplus rows from the end, then clones the template until the counts match.
        /// Existing rows are reused, so their names and order stay stable.
        /// </summary>
        private void SetupPrizeObjects(FriendshipPrizeData prizeData)
        {
            for(int index = _invitePrizeElements.Count - 1; index >= prizeData.Prizes.Count; index--)
            {
                Destroy(_invitePrizeElements[index]);
                _invitePrizeElements[index].gameObject.SetActive(false);
                _invitePrizeElements.RemoveAt(index);
            }

            for(int index = _invitePrizeElements.Count; index < prizeData.Prizes.Count; index++)
            {
                // Clones are parented under the prize container, so their sibling order follows
                // creation order.
                var element = Instantiate(_originalPrizeObject, _prizesContainer);
                _invitePrizeElements.Add(element);
                element.gameObject.SetActive(true);
                element.name = string.Format(ELEMENT_NAME_FORMAT, (index+1).ToString());
            }
        }

        public void PressedManageFriends()
        {
            ManagePressedSignal.Dispatch();
        }

        public void PressedSearch()
        {
            SearchPressedSignal.Dispatch();
        }

        public void PressedCode()
        {
            TouchScreenKeyboard.Open(_shareCode, TouchScreenKeyboardType.NumberPad);
        }

        public void OnInvite()
        {
            InvitePressedSignal.Dispatch();
        }

        public void PressedClaimPrize(string id)
        {
            ClaimPrizePressedSignal.Dispatch(id);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // Keeps the horizontal top offset and sets the vertical one to the screen's top
            // padding minus a 24 unit margin.
            _panelScrollerContainerRect.offsetMax = new Vector2(_panelScrollerContainerRect.offsetMax.x,
                canvasScreenManager.TopPadding - SCROLL_TOP_MARGIN);
        }
    }
}

/*
 * Draws one friendship prize row from a prize record: its number, reward icon and amount,
 * background tint, the matching button and the invited player's avatar. Initialize is the single
 * entry point. It stores the prize id, then each Setup step redraws one part from whether the
 * prize is Claimed, Claimable or Available. The row's claim and invite presses are forwarded
 * through serialized Unity events, and the claim event carries the stored prize id.
 */
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BoardKings.Invite
{
    public class InvitePrizeElement : MonoBehaviour
    {
        [SerializeField] private Image _prizeIcon;
        [SerializeField] private Text _idLabel;
        [SerializeField] private Text _prizeLabel;
        [SerializeField] private Text _playerNameLabel;
        [SerializeField] private Image _playerAvatarIcon;
        [SerializeField] private Image _background;
        [SerializeField] private GameObject _playerAvatarHolder;
        [SerializeField] private GameObject _inviteButton;
        [SerializeField] private GameObject _claimButton;
        [SerializeField] private RectTransform _avatarClaimedAnchor;
        [SerializeField] private RectTransform _avatarClaimableAnchor;

        [SerializeField] private Sprite _coinActiveSprite;
        [SerializeField] private Sprite _diceActiveSprite;
        [SerializeField] private Sprite _gemActiveSprite;
        [SerializeField] private Sprite _coinDisableSprite;
        [SerializeField] private Sprite _diceDisableSprite;
        [SerializeField] private Sprite _gemDisableSprite;
        [SerializeField] private Color _activeLabelColor;
        [SerializeField] private Color _disableLabelColor;
        [SerializeField] private Color _disableBackgroundColor;
        [SerializeField] private Color _disableAvatarColor;

        [SerializeField] private ClaimClickEvent _claimClickEvent;
        [SerializeField] private UnityEvent _inviteClickEvent;

        /// <summary>
        /// Set by Initialize. It is the key the view uses to find this row for redraws and effect
        /// positions, and the value sent on claim.
        /// </summary>
        public string PrizeId { get; private set; }

        public void Initialize(FriendInvitePrize prizeData, int index, IProfilePictureProvider profilePictureProvider, bool isFirstAvailablePassed)
        {
            bool isClaimed = prizeData.Type == FriendInvitePrizeType.Claimed;
            PrizeId = prizeData.Id;

            // A row can be initialized again to change state, so every Setup step sets both
            // branches of each value rather than relying on prefab defaults.
            SetupId(index, isClaimed);
            SetupBackground(isClaimed);
            SetupPrize(prizeData.Prize, isClaimed);
            SetupButtons(prizeData.Type, isFirstAvailablePassed);
            SetupPlayer(prizeData.Player, profilePictureProvider, prizeData.Type);
        }

        public Vector3 GetSFXPosition()
        {            
            return _claimButton.transform.position;
        }

        private void SetupId(int index, bool isClaimed)
        {
            _idLabel.color = isClaimed ? _disableLabelColor : _activeLabelColor;
            _idLabel.text = index.ToString();
        }

        private void SetupBackground(bool isClaimed)
        {
            _background.color = isClaimed ? _disableBackgroundColor : Color.white;
        }

        /// <summary>
        /// Only the first positive amount is shown, checked in the order Keys, Energy, premium
        /// currency. If all are zero the label ends empty and the icon keeps its previous sprite.
        /// </summary>
        private void SetupPrize(BKResource prize, bool isClaimed)
        {
            _prizeLabel.text = string.Empty;
            _prizeLabel.color = isClaimed ? _disableLabelColor : _activeLabelColor;
            if (prize.Keys > 0)
            {
                _prizeIcon.sprite = isClaimed ? _coinDisableSprite : _coinActiveSprite;
                _prizeLabel.text = prize.Keys.GetTypedCommaCurrency(PurchaseItemType.Keys);
            }
            else if (prize.Energy > 0)
            {
                _prizeIcon.sprite = isClaimed ? _diceDisableSprite : _diceActiveSprite;
                _prizeLabel.text = prize.Energy.GetTypedCommaCurrency(PurchaseItemType.Energy);
            }
            else if (prize.PremiumCurrency > 0)
            {
                _prizeIcon.sprite = isClaimed ? _gemDisableSprite : _gemActiveSprite;
                _prizeLabel.text = prize.PremiumCurrency.GetTypedCommaCurrency(PurchaseItemType.Premium);
            }
        }

        private void SetupPlayer(BasePlayer player, IProfilePictureProvider profilePictureProvider, FriendInvitePrizeType type)
        {
            // Both are hidden first, so a reused row never keeps a previous player's name or
            // avatar.
            _playerNameLabel.gameObject.SetActive(false);
            _playerAvatarHolder.gameObject.SetActive(false);
            if (player == null || type == FriendInvitePrizeType.Available)
            {
                return;
            }

            _playerNameLabel.text = player.Name;
            // The name shows only on claimed rows, while the avatar shows for any non-Available
            // state, dimmed and moved to a separate anchor once claimed.
            _playerNameLabel.gameObject.SetActive(type == FriendInvitePrizeType.Claimed);

            _playerAvatarHolder.gameObject.SetActive(true);
            _playerAvatarIcon.color = (type == FriendInvitePrizeType.Claimed) ? _disableAvatarColor : Color.white;
            _playerAvatarHolder.transform.position = type == FriendInvitePrizeType.Claimed ? _avatarClaimedAnchor.position : _avatarClaimableAnchor.position;

            System.Action<Sprite> setSprite = (sprite) => {
                _playerAvatarIcon.sprite = sprite;
            };

            // The loader receives a copy of the player. The callback then writes whatever sprite
            // the loader delivers straight into this row's avatar, whenever that happens.
            IProfilePictureLoader pictureLoader = profilePictureProvider.GetProfilePictureLoader(player.CloneAsBasePlayer());
            pictureLoader.UpdateSprite = setSprite;

        }

        private void SetupButtons(FriendInvitePrizeType prizeState, bool isFirstAvailablePassed)
        {
            _inviteButton.SetActive(false);
            _claimButton.SetActive(false);

            // A claimed row shows neither button.
            if (prizeState == FriendInvitePrizeType.Claimed)
            {
                return;
            }

            if (prizeState == FriendInvitePrizeType.Claimable)
            {
                _claimButton.SetActive(true);
            }
            else if (prizeState == FriendInvitePrizeType.Available)
            {
                // Only the first Available prize in the list offers an invite button, as decided
                // by the flag from the view.
                if (!isFirstAvailablePassed)
                {
                    _inviteButton.SetActive(true);
                }
            }
        }

        public void PressedClaimPrize()
        {
            _claimClickEvent.Invoke(PrizeId);
        }

        public void PressedInvite()
        {
            _inviteClickEvent.Invoke();
        }

        /// <summary>
        /// Serializable so the string-carrying event can be wired in the inspector.
        /// </summary>
        [System.Serializable]
        class ClaimClickEvent : UnityEvent<string> { }
    }
}

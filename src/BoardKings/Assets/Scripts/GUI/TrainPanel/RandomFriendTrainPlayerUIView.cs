/*
 * Turns the train player view into a suggested-friend slot with three outcomes, chosen by Facebook
 * connection status and whether a player exists. When not connected it shows a connect prompt.
 * When connected with no player it shows an invite prompt. Otherwise the base view shows the
 * player, tinted if the player has the bonus reward. OnClick follows the same three cases using
 * the state that SetupView stored, and Reset restores the colors and score icon that the prompts
 * change.
 */
using BoardKings.Analytics;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Signals;
using BoardKings.GUI.Invite.Signals;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.TrainPanel
{
    public class RandomFriendTrainPlayerUIView : TrainBasePlayerUIView
    {
        private const string FACEBOOK_TEXT = "FACEBOOK";
        private const string CONNECT_TEXT = "CONNECT";
        private const string INVITE_TEXT = "INVITE";

        [SerializeField] private Sprite _facebookConnectImage;

        [SerializeField] private Image _buttonBackground;

        [SerializeField] private Color _regularButtonColor;
        [SerializeField] private Color _facebookButtonColor;

        [SerializeField] private Color _regularTextColor;
        [SerializeField] private Color _facebookTextColor;

        [SerializeField] private Color _mingleBonusColor;

        [SerializeField] private GameObject _scoreIcon;
        [SerializeField] private GameObject _mingleBonusIcon;

        /// <summary>
        /// Set in SetupView and read in OnClick, so click handling matches what is on screen.
        /// </summary>
        private bool _isFacebookConnected;

        [Inject]
        public ConnectToFacebookSignal ConnectToFacebookSignal { get; private set; }

        [Inject]
        public ForceShowInvitePanelSignal ForceShowInvitePanelSignal { get; private set; }

        public void SetupView(BasePlayer player, Mingleboard.Data.TravelType contexTravelType,
            IProfilePictureProvider profilePictureProvider, IBKFacebookService bkFacebookService, bool isFacebookConnected)
        {
            // Always marks this slot as suggested, so a train started from here reports
            // IsSuggested as true.
            base.SetupView(player, contexTravelType, profilePictureProvider, bkFacebookService, isSuggested: true);

            _isFacebookConnected = isFacebookConnected;
            // Hidden first, so the two prompt cases never show the bonus icon.
            GameObjectUtils.SafeSetActive(_mingleBonusIcon, false);

            // if not logged in, show facebook login
            if (!isFacebookConnected)
            {
                PopulateFacebookConnect(CONNECT_TEXT);
            }
            // if logged in but there is no invitable players, show invite
            else if (player == null)
            {
                PopulateFacebookConnect(INVITE_TEXT);
            }
            else
            {
                // For example, a player with IsBonusReward true gets the icon, the Facebook text
                // color and the bonus button color. Otherwise the colors stay as Reset left them.
                GameObjectUtils.SafeSetActive(_mingleBonusIcon, player.IsBonusReward);
                if (player.IsBonusReward)
                {
                    _profileName.color = _facebookTextColor;
                    _buttonBackground.color = _mingleBonusColor;
                }
            }
        }

        private void PopulateFacebookConnect(string buttonText)
        {
            // Reuses the player slot as a prompt: the Facebook image replaces the portrait, the
            // name field shows CONNECT or INVITE, and the score field reads FACEBOOK with its icon
            // hidden.
            _profileImage.sprite = _facebookConnectImage;
            _profileName.text = buttonText;
            _profileName.color = _facebookTextColor;
            _buttonBackground.color = _facebookButtonColor;

            _scoreAmount.text = FACEBOOK_TEXT;
            _scoreIcon.SetActive(false);
        }

        public override void Reset()
        {
            base.Reset();

            // Undoes the prompt and bonus colors; base.Reset has already cleared the player.
            _buttonBackground.color = _regularButtonColor;
            _profileName.color = _regularTextColor;

            _scoreIcon.SetActive(true);
        }

        public override void OnClick()
        {
            //if not connected to FB, connect first
            if (!_isFacebookConnected)
            {
                ConnectToFacebookSignal.Dispatch();
            }
            //if connected to FB but nobody invitable, open invite panel
            else if (_player == null)
            {
                ForceShowInvitePanelSignal.Dispatch(FacebookInviteSourceType.Train);
            }
            //connected to FB and there is someone to train with, start train
            else
            {
                // The base class dispatches the click signal with this player and IsSuggested set
                // to true.
                base.OnClick();
            }
        }
    }
}

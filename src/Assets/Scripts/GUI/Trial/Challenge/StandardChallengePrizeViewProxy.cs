/*
 * Fills a challenge result popup for one leaderboard player. It reuses the simple trial prize view
 * for the avatar, name, score and prize areas, and adds popup styling and a close button.
 * SetUpView treats a non-null prize as a win, which picks the confirm label, then passes the
 * player's tournament score and position on to the base setup. The close button follows the
 * confirm button, so SetConfirmButtonInteractable enables or disables both. OnInitialize applies
 * the base styling first, then background, title and close-button colors from the same tournament
 * bundle.
 */
using BoardKings.GUI.Trial;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Challenge
{
    public class StandardChallengePrizeViewProxy : SimpleTrialPrizeViewProxy
    {
        private const string CONFIRM_BUTTON_LOST_TEXT = "OK";
        private const string CONFIRM_BUTTON_WON_TEXT = "CLAIM";

        [Header("Challenge Popup Data")]
        [SerializeField] private Image _popupBackgroundImage;
        [SerializeField] private Image _titleImage;
        [SerializeField] protected Text _okButtonLabel;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Image _closeButtonBaseImage;
        [SerializeField] private Image _closeButtonShineImage;
        [SerializeField] private Image _closeButtonXIconImage;

        public void SetUpView(LeaderboardPlayer player, TrialPrize prize, IProfilePictureProvider profilePictureProvider)
        {
            // A null player returns before any field is touched, so the popup keeps whatever the
            // previous call showed.
            if (player == null)
            {
                return;
            }
            // A null prize counts as a loss: the label reads "OK" instead of "CLAIM", and
            // won=false is passed on to SetUpPrize.
            bool won = prize != null;

            _closeButton.interactable = true;
            SetConfirmButtonInteractable(true);

            _okButtonLabel.text = won ? CONFIRM_BUTTON_WON_TEXT : CONFIRM_BUTTON_LOST_TEXT;

            SetPlayerInfo(profilePictureProvider, player);

            SetScore(player.TournamentScore);
            SetUpPrize(prize, won, player.Position);
        }

        public override void SetConfirmButtonInteractable(bool isInteractable)
        {
            base.SetConfirmButtonInteractable(isInteractable);
            // Keeps the close button in step with the confirm button, so whoever locks the confirm
            // button also blocks dismissing the popup.
            _closeButton.interactable = isInteractable;
        }

        protected override void OnInitialize(ScriptableTournamentBundle visualConfiguration)
        {
            base.OnInitialize(visualConfiguration);

            _popupBackgroundImage.color = visualConfiguration.UIBackgroundColor;
            _titleImage.sprite = visualConfiguration.TitleSprite;
            _closeButtonBaseImage.color = visualConfiguration.CloseButtonConfiguration.BaseColor;
            _closeButtonShineImage.color = visualConfiguration.CloseButtonConfiguration.ShineColor;
            _closeButtonXIconImage.color = visualConfiguration.CloseButtonConfiguration.XColor;
        }
    }
}

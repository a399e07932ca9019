/*
 * Fills the challenge result popup. OnInitialize colours it from the tournament bundle and its
 * challenge configuration. SetUpView picks the won or lost label depending on whether a prize
 * exists. The override hooks show the medal for the player's tier and hand the prize to the
 * rewards layout. Icon positions for coins, gems and rolls are read from the items that layout
 * assigned, with VECTOR_ZERO as the fallback.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.Trial;
using BoardKings.GUI.Trial.Challenge.Configuration;
using BoardKings.Player;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Utils;
using DG.Tweening;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Challenge
{
    public class DynamicChallengePrizeViewProxy : BaseTrialPrizeViewProxy
    {
        [Header("Challenge Popup Data")]
        [SerializeField] private Image _popupBackgroundImage;
        [SerializeField] private Image _popupBackgroundBlurImage;
        [SerializeField] private Image _titleImage;
        [SerializeField] protected Text _okButtonLabel;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Image _closeButtonBaseImage;
        [SerializeField] private Image _closeButtonXIconImage;
        [SerializeField] private Image _confirmButtonBaseImage;
        [SerializeField] private Image _confirmButtonShineImage;
        [SerializeField] private Image _confirmButtonFillImage;
        [SerializeField] private GameObject _wonContentHolder;
        [SerializeField] private GameObject _lostContentHolder;
        [SerializeField] private Image _tierImage;
        [SerializeField] private Image _wonLostImage;
        [SerializeField] private Text[] _winLoseTextComponents;

        [Header("Prizes")]
        [SerializeField] private DynamicChallengeResultRewardsLayout _rewardsLayout;
        [SerializeField] protected Image _prizeBackground;

        private const string CONFIRM_BUTTON_LOST_TEXT = "GOT IT";
        private const string CONFIRM_BUTTON_WON_TEXT = "CLAIM NOW";

        private SinglePlayerChallengeConfiguration _config;
        
        /// <summary>
        /// Zero until the rewards layout has assigned an item of this kind.
        /// </summary>
        public override Vector3 CoinsIconPosition
        {
            get
            {
                return _rewardsLayout.CoinsReward.IsNull() ? VECTOR_ZERO : _rewardsLayout.CoinsReward.ResourceIconPosition;
            }
        }

        public override Vector3 GemsIconPosition
        {
            get
            {
                return _rewardsLayout.GemsReward.IsNull() ? VECTOR_ZERO : _rewardsLayout.GemsReward.ResourceIconPosition;
            }
        }

        public override Vector3 RollsIconPosition
        {
            get 
            {
                return _rewardsLayout.RollsReward.IsNull() ? VECTOR_ZERO : _rewardsLayout.RollsReward.ResourceIconPosition;
            }
        }

        /// <summary>
        /// No theme reward appears in this popup, so the position is always zero.
        /// </summary>
        public override Vector3 ThemeIconPosition
        {
            get
            {
                return VECTOR_ZERO;
            }
        }

        /// <summary>
        /// A null player returns before anything changes, leaving the previous state; a null prize
        /// means a loss, so the label reads GOT IT instead of CLAIM NOW.
        /// </summary>
        public void SetUpView(LeaderboardPlayer player, TrialPrize prize, int playerTier)
        {
            if (player == null)
            {
                return;
            }

            bool won = prize != null;

            // Both buttons are made interactable on every call, whatever state an earlier result
            // left them in.
            _closeButton.interactable = true;
            SetConfirmButtonInteractable(true);
            _okButtonLabel.text = won ? CONFIRM_BUTTON_WON_TEXT : CONFIRM_BUTTON_LOST_TEXT;

            SetUpPrize(prize, won, playerTier);
        }

        /// <summary>
        /// Exactly one of the won and lost holders is shown. On a win, position is matched against
        /// medal tier numbers; with no matching medal, the tier and won images keep their previous
        /// sprites.
        /// </summary>
        protected override void SetUpResultText(bool won, int position)
        {
            _wonContentHolder.SafeSetActive(won);
            _lostContentHolder.SafeSetActive(!won);

            if (!won)
            {
                _wonLostImage.sprite = _config.LostImage;
                return;
            }

            ChallengeMedalConfiguration configuration = GetTierConfiguration(position);

            if (configuration == null)
            {
                return;
            }

            _tierImage.preserveAspect = true;
            _tierImage.sprite = configuration.TierMedal;
            // SetNativeSize sizes the image to the medal sprite just assigned, and preserveAspect
            // keeps it undistorted if it is resized later.
            _tierImage.SetNativeSize();
            _wonLostImage.sprite = configuration.TierWinImage;
        }

        protected override void SetUpPrizeResources(TrialPrize prize)
        {
            _rewardsLayout.ShowRewards(prize);
        }

        protected override void OnInitialize(ScriptableTournamentBundle visualConfiguration)
        {
            // Stored before the base call; SetUpResultText and GetTierConfiguration read it.
            _config = visualConfiguration.SinglePlayerChallengeConfiguration;

            base.OnInitialize(visualConfiguration);

            // Both holders start hidden and the won/lost sprite is cleared until a result is set.
            _wonContentHolder.SafeSetActive(false);
            _lostContentHolder.SafeSetActive(false);

            _wonLostImage.sprite = null;

            _popupBackgroundImage.color = visualConfiguration.UIBackgroundColor;
            _popupBackgroundBlurImage.color = _config.UIBackgroundBlurColor;
            _titleImage.sprite = visualConfiguration.TitleSprite;

            _closeButtonBaseImage.color = visualConfiguration.CloseButtonConfiguration.BaseColor;
            _closeButtonXIconImage.color = visualConfiguration.CloseButtonConfiguration.XColor;

            // challenge button colors
            _okButtonLabel.color = _config.ConfirmButton.TextColor;
            _confirmButtonBaseImage.color = _config.ConfirmButton.BaseColor;
            _confirmButtonFillImage.color = _config.ConfirmButton.FillColor;
            _confirmButtonShineImage.color = _config.ConfirmButton.ShineColor;

            _prizeBackground.color = visualConfiguration.PrizeBackgroundColor;

            // Every text in the array gets the same winner colour, whether the player won or lost.
            for (int i = 0; i < _winLoseTextComponents.Length; i++)
            {
                _winLoseTextComponents[i].color = visualConfiguration.WinnerResultTextColor;
            }
        }

        /// <summary>
        /// Linear search returning the first medal whose Tier equals position, or null if none
        /// does.
        /// </summary>
        private ChallengeMedalConfiguration GetTierConfiguration(int position)
        {
            List<ChallengeMedalConfiguration> medals = _config.TierMedalsConfigurations;
            for (int i = 0; i < medals.Count; i++)
            {
                ChallengeMedalConfiguration medal = medals[i];
                if (medal.Tier == position)
                {
                    return medal;
                }
            }
            return null;
        }
    }
}

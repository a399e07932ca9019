/*
 * Abstract result popup for a player trial. Initialize copies a tournament bundle's colors,
 * sprites and loss message onto the serialized widgets, then calls the OnInitialize hook.
 * Subclasses fill the popup through SetPlayerInfo, SetScore and SetUpPrize; SetUpPrize switches
 * between the prize row and the loss text. OnCollectClicked locks the OK button and raises
 * CollectPrizeSignal. GetSFXPositionByType gives the world positions of the prize slots for
 * resource effects.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.PlayerTrial
{
    public abstract class BaseTrialPrizeCollectView : View
    {
        /// <summary>
        /// Result headers: SetUpPrize picks the first when won is true and the second otherwise.
        /// </summary>
        private const string YOU_WIN_HEADER = "You won";
        private const string YOU_LOSE_HEADER = "Sorry...";

        [Header("Prize Popup Data")]
        [SerializeField] private GameObject _prizeContainer;
        [SerializeField] private Text _resultLabel;
        [SerializeField] private Image _resultLabelBackgroundImage;
        [SerializeField] private Text _lossText;

        [SerializeField] private Image _playerImage;
        [SerializeField] private Image _playerParticleBackgroundImage;
        [SerializeField] private Image _playerStrokeImage;
        [SerializeField] private Text _playerNameLabel;
        [SerializeField] private Image _playerBalanceCollectibleImage;
        [SerializeField] private Text _balanceLabel;
        [SerializeField] private GameObject _loadingIndicator;
        [SerializeField] private Button _okButton;

        [Header("Tier data")]
        [SerializeField] private Text _gemsLabel;
        [SerializeField] private Text _coinsLabel;
        [SerializeField] private Text _rollsLabel;
        [SerializeField] private Text _themeLabel;

        [Header("Tier Prize Areas")]
        [SerializeField] private GameObject _coins;
        [SerializeField] private GameObject _gems;
        [SerializeField] private GameObject _theme;
        [SerializeField] private GameObject _rolls;
        [SerializeField] private Image _plus1;
        [SerializeField] private Image _plus2;
        [SerializeField] private Image _plus3;
        [SerializeField] private Image _prizeBackground;

        public readonly Signal CollectPrizeSignal = new Signal();

        public void Initialize(ScriptableTournamentBundle visualConfiguration)
        {
            // Chained assignment: all four prize amount labels and the three plus signs share
            // PrizeTextColor, so the plus signs match the amounts beside them.
            _themeLabel.color = _rollsLabel.color = _coinsLabel.color = _gemsLabel.color = visualConfiguration.PrizeTextColor;
            _plus3.color = _plus2.color = _plus1.color = visualConfiguration.PrizeTextColor;
            _prizeBackground.color = visualConfiguration.PrizeBackgroundColor;

            _lossText.color = visualConfiguration.LossMessageColor;
            _lossText.text = visualConfiguration.LossMessage;

            _resultLabel.color = visualConfiguration.WinnerResultTextColor;
            _resultLabelBackgroundImage.color = visualConfiguration.WinnerResultBackgroundColor;
            _playerParticleBackgroundImage.sprite = visualConfiguration.WinnerBackgroundSprite;
            _playerStrokeImage.color = visualConfiguration.WinnerOutlineColor;
            _playerNameLabel.color = visualConfiguration.WinnerNameColor;
            // The name, the balance text and the collectible icon beside the balance all take
            // WinnerNameColor.
            _balanceLabel.color = visualConfiguration.WinnerNameColor;
            _playerBalanceCollectibleImage.sprite = visualConfiguration.CollectibleFlatSprite;
            _playerBalanceCollectibleImage.color = visualConfiguration.WinnerNameColor;

            // The hook runs last, so an override can replace any value applied above.
            OnInitialize(visualConfiguration);
        }

        protected virtual void OnInitialize(ScriptableTournamentBundle visualConfiguration) {}

        /// <summary>
        /// Energy maps to the rolls slot and Keys to the coins slot, matching the labels SetUpPrize
        /// fills; any other type falls through to Vector3.zero.
        /// </summary>
        public Vector3 GetSFXPositionByType(ResourceChangeIndicator.ResourceType type)
        {
            switch (type)
            {
                case ResourceChangeIndicator.ResourceType.Energy:
                    return _rolls.transform.position;
                case ResourceChangeIndicator.ResourceType.Gems:
                    return _gems.transform.position;
                case ResourceChangeIndicator.ResourceType.Theme:
                    return _theme.transform.position;
                case ResourceChangeIndicator.ResourceType.Keys:
                    return _coins.transform.position;
            }

            return Vector3.zero;
        }

        public void SetLoadingIndicator(bool isEnabled)
        {
            _loadingIndicator.SetActive(isEnabled);
        }

        /// <summary>
        /// The OK button is disabled before dispatching and stays disabled until a subclass calls
        /// SetConfirmButtonInteractable(true).
        /// </summary>
        public void OnCollectClicked()
        {
            SetConfirmButtonInteractable(false);
            CollectPrizeSignal.Dispatch();
        }

        protected void SetConfirmButtonInteractable(bool isInteractable)
        {
            _okButton.interactable = isInteractable;
        }
        
        protected void SetScore(long score)
        {
            _balanceLabel.text = StringFormattingUtils.GetCommaCurrency(score);
        }

        protected void SetPlayerInfo(IProfilePictureProvider profilePictureProvider, BasePlayer player)
        {
            // The default avatar is shown first, so the image has a sprite before the loader
            // supplies one; SetPlayerImage becomes the loader's UpdateSprite callback.
            SetPlayerImage(profilePictureProvider.DefaultAvatar);
            _playerNameLabel.text = player.FirstName;

            var profilePictureLoader = profilePictureProvider.GetProfilePictureLoader(player);
            profilePictureLoader.UpdateSprite = SetPlayerImage;
        }

        private void SetPlayerImage(Sprite sprite)
        {
            _playerImage.sprite = sprite;
        }

        protected void SetUpPrize(TrialPrize prize, bool won)
        {
            _resultLabel.text = won ? YOU_WIN_HEADER : YOU_LOSE_HEADER;

            // On a loss only the loss text shows, and the return below leaves the prize labels as
            // they were; prize is read only when won is true.
            _prizeContainer.SafeSetActive(won);
            _lossText.gameObject.SafeSetActive(!won);

            if (!won)
            {
                return;
            }

            // Keys feed the coins label, Energy the rolls label and PremiumCurrency the gems
            // label.
            _coinsLabel.text = StringFormattingUtils.GetCommaShortFormatCash(prize.Resource.Keys);
            _rollsLabel.text = StringFormattingUtils.GetCommaShortFormatCash(prize.Resource.Energy);
            _gemsLabel.text = StringFormattingUtils.GetCommaShortFormatCash(prize.Resource.PremiumCurrency);

            // A slot is shown only for a positive amount; the theme slot shows whenever ThemeId is
            // non-null.
            _coins.SafeSetActive(prize.Resource.Keys > 0);
            _rolls.SafeSetActive(prize.Resource.Energy > 0);
            _gems.SafeSetActive(prize.Resource.PremiumCurrency > 0);
            _theme.SafeSetActive(prize.ThemeId != null);

            // Plus signs sit between visible slots in the order coins, rolls, gems, theme, reading
            // the activeSelf flags set just above, so these lines must stay after them. For
            // example, with only coins and theme shown, plus1 and plus2 hide and plus3 shows,
            // giving coins + theme.
            _plus1.gameObject.SafeSetActive(_coins.activeSelf && _rolls.activeSelf);
            _plus2.gameObject.SafeSetActive((_coins.activeSelf || _rolls.activeSelf) && _gems.activeSelf);
            _plus3.gameObject.SafeSetActive((_coins.activeSelf || _rolls.activeSelf || _gems.activeSelf) && _theme.activeSelf);
        }
    }
}

/*
 * Drives the mayor mission's purchase button. SetUp first shows the button variant that matches
 * the mission state (normal buy, gem-filler buy, done or disabled), then fills that variant's text
 * and price labels. For buy states it also writes the price the player is shown back into the
 * mission data as VisualPrice. Prices are formatted by magnitude and take a shortage colour when
 * the player owns less than the price.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Scriptables;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel.Mayor
{
    public class MayorButtonController : MonoBehaviour
    {
        [SerializeField] 
        private GameObject _buyNormalButton;
        [SerializeField]
        private Text _buyNormalText;
        [SerializeField] 
        private Text _buyNormalCoinsPriceText;
        /// <summary>
        /// The coin and gem holders of the normal button are toggled as a pair in SetUpNormalBuy,
        /// so only one of them is active at a time.
        /// </summary>
        [SerializeField] 
        private GameObject _buyNormalCoinsTextHolder;
        [SerializeField]
        private Text _buyNormalGemsPriceText;
        [SerializeField] 
        private GameObject _buyNormalGemsTextHolder;

        /// <summary>
        /// The gem-filler variant shows the full key price, the keys the player already owns and
        /// the gems charged for the rest.
        /// </summary>
        [SerializeField]
        private GameObject _buyWithGemFillerButton;
        [SerializeField]
        private Text _buyFillerOriginalPriceText;
        [SerializeField]
        private Text _buyFillerGemsPriceText;
        [SerializeField] 
        private Text _buyFillerCoinsPriceText;
        [SerializeField] 
        private GameObject _buyFillerCoinsPriceHolder;

        [SerializeField] 
        private GameObject _doneButton;
        [SerializeField] 
        private Text _doneText;
        
        [SerializeField]
        private GameObject _disabledButton;
        [SerializeField]
        private Text _disabledText;

        /// <summary>
        /// These colours are used when the player can afford the price; gem prices use the second
        /// one.
        /// </summary>
        [SerializeField]
        protected Color _defaultPriceColor;
        [SerializeField]
        protected Color _defaultGemPriceColor;

        public void SetUp(BasicMissionData missionData, MayorMissionState state, string buttonText)
        {
            // Visibility is set before any text, so each case below only has to fill its own
            // labels.
            ShowHideButtons(state);
            switch (state)
            {
                // Disabled and Done only take the caller's text; they write no price and no
                // VisualPrice.
                case MayorMissionState.Disabled:
                    _disabledText.text = buttonText;
                    break;
                case MayorMissionState.Done:
                    _doneText.text = buttonText;
                    break;
                case MayorMissionState.BuyWithGems:
                case MayorMissionState.BuyWithCoins:
                    SetUpNormalBuy(missionData, state, buttonText);
                    break;
                case MayorMissionState.BuyWithGemFiller:
                    SetUpGemFillerBuy(missionData);
                    break;
            }
        }
        
        private void ShowHideButtons(MayorMissionState state)
        {
            _buyNormalButton.SafeSetActive(state == MayorMissionState.BuyWithCoins || state == MayorMissionState.BuyWithGems);
            _buyWithGemFillerButton.SafeSetActive(state == MayorMissionState.BuyWithGemFiller);
            _doneButton.SafeSetActive(state == MayorMissionState.Done);

            bool isDisabled = state == MayorMissionState.Disabled;
            _disabledButton.SafeSetActive(isDisabled);

            // For Disabled the whole controller object is hidden, so the disabled button activated
            // above stays out of sight as long as this object is inactive.
            gameObject.SafeSetActive(!isDisabled);
        }
        
        /// <summary>
        /// BuyWithCoins charges Keys and BuyWithGems charges PremiumCurrency; VisualPrice holds
        /// only the charged currency and leaves the other fields at their defaults.
        /// </summary>
        private void SetUpNormalBuy(BasicMissionData missionData, MayorMissionState state, string buttonText)
        {
            BKResource originalPrice = missionData.UpgradeData.Price;
            if (state == MayorMissionState.BuyWithCoins)
            {
                _buyNormalCoinsTextHolder.SafeSetActive(true);
                _buyNormalGemsTextHolder.SafeSetActive(false);
                
                // Passing false selects the normal price colour rather than the gem colour when
                // the player can afford it.
                SetUpPriceLabel(_buyNormalCoinsPriceText, missionData.UpgradeData.Price.Keys, missionData.PlayerResources.Keys, false);
                missionData.VisualPrice = new BKResource
                {
                    Keys = originalPrice.Keys,
                };
            }
            else
            {
                _buyNormalGemsTextHolder.SafeSetActive(true);
                _buyNormalCoinsTextHolder.SafeSetActive(false);
                
                SetUpPriceLabel(_buyNormalGemsPriceText, missionData.UpgradeData.Price.PremiumCurrency, missionData.PlayerResources.PremiumCurrency, false);
                missionData.VisualPrice = new BKResource
                {
                    PremiumCurrency = originalPrice.PremiumCurrency,
                };
            }
            _buyNormalText.text = buttonText;
        }

        private void SetUpGemFillerBuy(BasicMissionData missionData)
        {
            SetPrice(_buyFillerOriginalPriceText, missionData.UpgradeData.Price.Keys);

            BKResource playerResources = missionData.PlayerResources;
            // With zero or negative keys there is nothing of the player's own stock to show, so
            // the owned-keys row is hidden.
            if (playerResources.Keys <= 0)
            {
                _buyFillerCoinsPriceHolder.gameObject.SafeSetActive(false);
            }
            else
            {
                _buyFillerCoinsPriceHolder.gameObject.SafeSetActive(true);
                SetPrice(_buyFillerCoinsPriceText, missionData.PlayerResources.Keys);
            }

            BuildingUpgradeData upgradeData = missionData.UpgradeData;
            long originalKeysPrice = upgradeData.Price.Keys;
            int gemsPrice = upgradeData.FullGemPrice.Value.PremiumCurrency;
            long playerKeys = playerResources.Keys;
            // The gem count comes from the login settings model, given the player's keys and the
            // full key price.
            int gemsToPay = missionData.LoginSettingsModel.GetMissingGems(playerKeys, originalKeysPrice);
            
            SetUpPriceLabel(_buyFillerGemsPriceText, gemsToPay, playerResources.PremiumCurrency, true);

            // The shown price is all of the player's keys plus the gems to pay, and the key part
            // is written even when it is zero.
            missionData.VisualPrice = new BKResource()
            {
                Keys = playerKeys,
                PremiumCurrency = gemsToPay,
            };
        }
        
        private void SetUpPriceLabel(Text priceLabel, long price, long currencyOwned, bool isGems)
        {
            SetPrice(priceLabel, price);

            // Owned below price, e.g. 40 gems against 50, takes the shortage colour; an equal
            // amount, 50 against 50, counts as affordable.
            priceLabel.color = currencyOwned < price
                ? BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss)
                : isGems ? _defaultGemPriceColor : _defaultPriceColor;
        }
        
        private void SetPrice(Text priceLabel, long price)
        {
            // Prices from the million range up use the short cash format, and smaller ones use the
            // suffixed display.
            bool millions = NumberUtils.DescriptionTypeForNumber(price) >= NumberDescriptionType.Million;
            priceLabel.text = (millions ? StringFormattingUtils.GetShortFormatCash(price) :
                StringFormattingUtils.GetShortSuffixedNumberDisplay(price));
        }
    }
}

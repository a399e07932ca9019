/*
 * Shows the case where keys fall short. It displays the full key price, the keys owned, and the
 * gems the login settings model reports as missing. It then records the owned keys plus those gems
 * as the payload's VisualPrice.
 */
using BoardKings.MissionPanel;
using BoardKings.Scriptables;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuNotEnoughButton : BaseQuestMenuButton
    {
        [SerializeField] Text _fullPriceLabel;
        [SerializeField] Text _currentKeysLabel;
        [SerializeField] Text _deltaGemLabel;

        [SerializeField] GameObject _currentKeysHolder;

        [SerializeField] Color _defaultGemColor;

        public override void Initialize(MissionData payload)
        {
            var fullKeysPrice = payload.UpgradeData.Price.Keys;
            var gemPrice = payload.UpgradeData.FullGemPrice.Value.PremiumCurrency;

            var currentResources = payload.PlayerResources;
            var currentKeysAmount = currentResources.Keys;
            
            // The result is shown on the gem label and compared against premium currency below.
            var deltaKeys    = payload.LoginSettingsModel.GetMissingGems(currentKeysAmount, fullKeysPrice);
            
            _fullPriceLabel.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(fullKeysPrice);
            _currentKeysLabel.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(currentKeysAmount);
            _deltaGemLabel.text = StringFormattingUtils.GetCommaCurrency(deltaKeys);

            // The owned-keys block is hidden when the player has zero keys or fewer.
            _currentKeysHolder.SetActive((payload.PlayerResources.Keys > 0));

            // Coloured as not enough when premium currency is below the missing amount; an equal
            // amount keeps _defaultGemColor.
            _deltaGemLabel.color = payload.PlayerResources.PremiumCurrency < deltaKeys ? BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss) : 
                                                                                  _defaultGemColor;

            // The visual price spends every owned key plus the missing gems, not the full key
            // price.
            payload.VisualPrice = new BoardKings.Economy.BKResource
                                  {
                                      PremiumCurrency = deltaKeys,
                                      Keys = currentKeysAmount,
                                  };
        }
    }
}

/*
 * Shows a quest's key price and marks it when the player owns fewer keys than that price.
 * Initialize also records the full key price as the payload's VisualPrice.
 */
using BoardKings.MissionPanel;
using BoardKings.Scriptables;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuButton : BaseQuestMenuButton
    {
        const int MAX_DIGITS_SHOWN = 5;

        [SerializeField] protected Text _priceLabel;
        [SerializeField] protected Color _defaultPriceColor;
        
        /// <summary>
        /// Only keys are priced here. The VisualPrice set here replaces any earlier one on the
        /// shared payload.
        /// </summary>
        public override void Initialize(MissionData payload)
        {
            var fullPrice = payload.UpgradeData.Price.Keys;
            SetPriceLabel(fullPrice, payload.PlayerResources.Keys);

            payload.VisualPrice = new BoardKings.Economy.BKResource
                                  {
                                      Keys = fullPrice,
                                  };
        }
        
        protected void SetPriceLabel(long priceAmount, long currencyOwned)
        {
            if (_priceLabel != null)
            {
                // Prices of a million or more use the short cash format capped at MAX_DIGITS_SHOWN
                // digits. Smaller prices use the plain short suffixed display.
                var isLarge = NumberUtils.DescriptionTypeForNumber(priceAmount) >= NumberDescriptionType.Million;

                _priceLabel.text = isLarge ? StringFormattingUtils.GetShortFormatCash(priceAmount,
                                                                                      MAX_DIGITS_SHOWN,
                                                                                      true,
                                                                                      NumberDescriptionType.None) : StringFormattingUtils.GetShortSuffixedNumberDisplay(priceAmount);

                // Equal amounts count as affordable: owning 500 keys for a price of 500 keeps the
                // default colour.
                _priceLabel.color = currencyOwned < priceAmount ? BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss) : _defaultPriceColor;
            }
        }
    }
}

/*
 * Purchase button that shows how many bricks are still missing and their gem price against the
 * player's gems, then rebinds its animator.
 */
using UnityEngine;
using UnityEngine.UI;

using BoardKings.Utils;
using BoardKings.Economy;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuLayoutPurchaseButton : QuestMenuAnimatedButton
    {
        private const string ITEM_REMAIN_FORMAT = "GET {0}\n BRICK";
        private const string ITEMS_REMAIN_FORMAT = "GET {0}\n BRICKS";

        [SerializeField]
        private Text _questItemsRemainLabel;

        public override void Initialize(BaseQuestMenuItem.QuestItemPayload payload)
        {
            int itemsRemain = payload.UpgradeData.QuestItemsRequired - payload.UpgradeData.QuestItemsBalance;
            // The singular text is used only for exactly one brick: required 5 with balance 4
            // leaves 1 and picks the BRICK format.
            string format = (itemsRemain == 1) ? ITEM_REMAIN_FORMAT : ITEMS_REMAIN_FORMAT;
            _questItemsRemainLabel.text = string.Format(format, itemsRemain);
            SetPriceLabel(payload.UpgradeData.Price.PremiumCurrency, payload.PlayerResources.PremiumCurrency);
            _animator.Rebind();
        }
    }
}

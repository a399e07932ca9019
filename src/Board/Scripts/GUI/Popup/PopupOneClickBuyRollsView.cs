/*
 * Renders the one-click rolls popup from values its mediator computes and turns button clicks into
 * the CloseClickedSignal and BuyClickedSignal the mediator listens to. SetUpPopup picks a
 * rolls-only or bundle layout from the resource amounts, writes the price, switches between the
 * plain hot badge and the hot-and-party badge, and shows or hides the steal protection text and
 * badges. PriceLabelPosition gives the mediator the world origin for its resource fly animations.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Economy;

namespace BoardKings.GUI.Popup.OneClickBuy
{
    public class PopupOneClickBuyRollsView : PopupView
    {
        /// <summary>
        /// Placeholder {0} receives the protection time from HoursFromMinutesToDisplayFormat,
        /// wrapped in a size tag for the rich text label.
        /// </summary>
        private const string STEAL_PROTECTION_TEXT_FORMAT = "COIN GUARD PROTECTS YOUR CASH FROM STEALS AFTER PURCHASE FOR: <size=48>{0}</size>";

        [SerializeField]
        private Text _rollsBundleAmountLabel;
        [SerializeField]
        private Text _gemsBundleAmountLabel;
        [SerializeField]
        private Text _rollsAmountLabel;
        [SerializeField]
        private Text _priceLabel;
        [SerializeField]
        private GameObject _rollsContainer;
        [SerializeField]
        private GameObject _bundleContainer;
        [SerializeField]
        private Sprite _bundleSprite;
        [SerializeField]
        private Sprite _rollsSprite;
        [SerializeField]
        private Image _itemImage;
        [SerializeField]
        private GameObject _hotBadgeHolder;
        [SerializeField]
        private GameObject _hotAndPartyHolder;
        [SerializeField]
        private GameObject[] _stealProtectBadges;
        [SerializeField]
        private Text _stealProtectText; 

        public readonly strange.extensions.signal.impl.Signal CloseClickedSignal = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal BuyClickedSignal = new strange.extensions.signal.impl.Signal();

        /// <summary>
        /// World position of the price label; the mediator starts purchased resource animations
        /// here.
        /// </summary>
        public Vector3 PriceLabelPosition => _priceLabel.transform.position;

        public void SetUpPopup(BKResource resourceAmount, string price, bool hasAfterParty, int? minutes = null)
        {
            // With no Energy to offer, the popup asks its mediator to close instead of showing an
            // empty offer.
            if (resourceAmount.Energy <= 0)
            {
                OnCloseClicked();
                return;
            }

            // Both Energy and PremiumCurrency above zero pick the bundle layout: Energy 30 with
            // PremiumCurrency 0 shows the rolls-only layout, while Energy 30 with PremiumCurrency
            // 50 shows the bundle layout with both labels.
            bool showBundleText = resourceAmount.Energy > 0 && resourceAmount.PremiumCurrency > 0;
            _rollsContainer.SafeSetActive(!showBundleText);
            _bundleContainer.SafeSetActive(showBundleText);
            if (showBundleText)
            {
                SetBundleAmounts(resourceAmount);
            }
            else
            {
                SetRollsAmounts(resourceAmount);
            }

            _itemImage.sprite = showBundleText ? _bundleSprite : _rollsSprite;
            _priceLabel.text = price;
            // Exactly one badge holder is active: the combined hot-and-party one when the bundle
            // enables party mode, the plain hot one otherwise.
            _hotBadgeHolder.SafeSetActive(!hasAfterParty);
            _hotAndPartyHolder.SafeSetActive(hasAfterParty);
            
            SetUpStealProtect(minutes);
        }

        private void SetUpStealProtect(int? minutes)
        {
            // A value turns the steal protection text and badges on and formats the time; null
            // turns them all off.
            if (minutes.HasValue)
            {
                ShowHideStealProtect(true);
                _stealProtectText.text = string.Format(STEAL_PROTECTION_TEXT_FORMAT, StringFormattingUtils.HoursFromMinutesToDisplayFormat(minutes.Value));
            }
            else
            {
                ShowHideStealProtect(false);
            }
        }

        private void ShowHideStealProtect(bool show)
        {
            _stealProtectText.gameObject.SafeSetActive(show);
            // The badge array may be null, in which case only the text is toggled.
            if (_stealProtectBadges == null)
                return;

            for (int i = 0; i < _stealProtectBadges.Length; i++)
            {
                _stealProtectBadges[i].SafeSetActive(show);
            }
        }

        private void SetBundleAmounts(BKResource amount)
        {
            _gemsBundleAmountLabel.text = GetAdditionsAmountsString(amount.PremiumCurrency);
            _rollsBundleAmountLabel.text = GetAdditionsAmountsString(amount.Energy);
        }

        private void SetRollsAmounts(BKResource amount)
        {
            _rollsAmountLabel.text = GetAdditionsAmountsString(amount.Energy);
        }

        private string GetAdditionsAmountsString(int amount)
        {
            // Amounts go through the shared comma short-format and addition currency text helpers,
            // so every amount label is formatted the same way.
            return amount.GetCommaShortFormatCash().GetAdditionCurrencyText();
        }

        public void OnCloseClicked()
        {
            CloseClickedSignal.Dispatch();
        }

        public void OnBuyClicked()
        {
            BuyClickedSignal.Dispatch();
        }
    }
}

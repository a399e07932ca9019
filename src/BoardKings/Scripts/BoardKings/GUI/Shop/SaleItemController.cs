/*
 * Sets up the sale decorations on one shop item from its bundle: the badge, the discount
 * percentage, the struck old price and the extra bonus amount. InitializeSale is the only entry
 * point and runs the three steps in turn. Badges, the discount and the old price are only ever
 * switched on here; the extra amount text is the only element also switched off.
 */
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Shop
{
    public class SaleItemController : MonoBehaviour
    {
        /// <summary>
        /// Turns the discount number into a percentage label, for example 25 gives "25%".
        /// </summary>
        private const string DISCOUNT_FORMAT = "{0}%";

        [SerializeField] 
        private GameObject _bestSellerBadge;

        [SerializeField] 
        private GameObject _bestValueBadge;

        [SerializeField] 
        private GameObject _hotBadge;

        [SerializeField] 
        private GameObject _discountOnlyBadge;

        [SerializeField] 
        private Text _discountOnlyText;

        [SerializeField] 
        private GameObject _discountAsAdditionBadge;

        [SerializeField] 
        private Text _discountAsAdditionText;

        [SerializeField] 
        private Text _extraAmountText;

        [SerializeField] 
        private GameObject _oldPrice;

        [SerializeField] 
        private Text _oldPriceText;



        /// <summary>
        /// ShopItem calls this only for bundles marked as on sale.
        /// </summary>
        public void InitializeSale(BoardKings.Shop.ItemsBundle bundle)
        {
            InitializeBadge(bundle.ItemBundleBadge, bundle.DisplayDiscountBadge, bundle.DisplayDiscountPercent);
            InitializeOldPrice(bundle.PreSaleFormattedPrice, bundle.FormattedPrice);
            InitializeExtraAmount(bundle.DisplayBonusAmount);
        }

        private void InitializeBadge(ItemBundleBadgeType badgeType, bool isOnDiscount, int discountPercentage)
        {
            // A bundle with no badge type shows its discount in the stand-alone badge. Any other
            // badge type shows the discount in the badge made to sit next to it.
            var onlyDiscountSelected = badgeType == ItemBundleBadgeType.None;
            var badgeTextToUse = onlyDiscountSelected ? _discountOnlyText : _discountAsAdditionText;
            var discountBadgeToActivate = onlyDiscountSelected ? _discountOnlyBadge : _discountAsAdditionBadge;


            // Runs before the None early return, so a discount appears even when there is no
            // badge.
            if (isOnDiscount)
            {
                InitializeDiscount(discountBadgeToActivate, badgeTextToUse, discountPercentage);
            }
            if (onlyDiscountSelected)
            {
                return;
            }


            // Badge values not listed here, and None, activate nothing.
            switch (badgeType)
            {
                case ItemBundleBadgeType.BestValue:
                    _bestValueBadge.SetActive(true);
                    break;
                case ItemBundleBadgeType.BestSeller:
                    _bestSellerBadge.SetActive(true);
                    break;
                case ItemBundleBadgeType.Hot:
                    _hotBadge.SetActive(true);
                    break;
            }
        }

        private void InitializeOldPrice(string oldFormattedPrice, string newFormattedPrice)
        {
            // The old price is shown only when it exists and differs. "4.99" against "2.99" shows
            // it; equal strings or an empty old price leave it hidden.
            if (oldFormattedPrice.IsNullOrEmpty() || oldFormattedPrice == newFormattedPrice)
            {
                return;
            }

            _oldPrice.SetActive(true);
            _oldPriceText.gameObject.SetActive(true);
            _oldPriceText.text = oldFormattedPrice;
        }

        private void InitializeExtraAmount(int extraAmount)
        {
            // Zero hides the text outright. Any other value, negative included, is shown through
            // StringFormattingUtils.
            if (extraAmount == 0)
            {
                _extraAmountText.gameObject.SetActive(false);
                return;
            }

            _extraAmountText.gameObject.SetActive(true);
            _extraAmountText.text = StringFormattingUtils.GetAdditionCurrencyText(extraAmount);
        }

        private void InitializeDiscount(GameObject discountObject, Text discountText, int discountPercentage)
        {
            // A zero percentage leaves the discount badge off even when the bundle is flagged as
            // discounted.
            if (discountPercentage == 0)
            {
                return;
            }

            discountObject.SetActive(true);
            discountText.gameObject.SetActive(true);
            discountText.text = string.Format(DISCOUNT_FORMAT, discountPercentage);
        }
    }
}

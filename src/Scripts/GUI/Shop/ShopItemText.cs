/*
 * Displays a shop item's amount, optional extra amount, icon and hyper power indicator. Awake
 * caches the amount text's shadow components and hides the indicator. SetPurchaseItem later
 * colours the amount and switches those shadows on only for bonus items.
 */
namespace BoardKings.GUI.Shop
{
    using BoardKings.Economy;
    using BoardKings.Utils;
    using BoardKings.Utils.GUI;
    using MideRel.Extensions;
    using UnityEngine;
    using UnityEngine.UI;

    public class ShopItemText : MonoBehaviour
    {
        public Text AmountText
        {
            get { return _amountText; }
        }

        public Text ExtraText
        {
            get { return _extraText; }
        }

        [SerializeField]
        private Text _amountText;

        [SerializeField]
        private Text _extraText;

        [SerializeField]
        private GameObject _plusText;

        [SerializeField]
        private Image _image;

        [SerializeField]
        private GameObject _resourceIconContainer;

        [SerializeField]
        private GameObject _hyperPowerIndicator;

        [SerializeField]
        private Color _bonusIndicationColor;

        private static readonly Color DEFAULT_ICON_TINT = Color.white;

        private Shadow[] _shadows;

        private void Awake()
        {
            _shadows = _amountText.GetComponents<Shadow>();

            SetHyperPowerActive(false);
        }

        /// <summary>
        /// An ID is written only when it is non-empty and the text carries an AutomationTestObject,
        /// so an empty argument keeps the current ID.
        /// </summary>
        public void SetAutomationIds(string amountAutomationId, string extraAutomationId)
        {
            var idComponent1 = _amountText != null ? _amountText.GetComponent<AutomationTestObject>() : null;
            var idComponent2 = _extraText != null ? _extraText.GetComponent<AutomationTestObject>() : null;

            if (!amountAutomationId.IsNullOrEmpty() && idComponent1 != null)
            {
                idComponent1.ID = amountAutomationId;
            }

            if (!extraAutomationId.IsNullOrEmpty() && idComponent2 != null)
            {
                idComponent2.ID = extraAutomationId;
            }
        }

        /// <summary>
        /// Without an extra text, only the main amount updates. A zero extraAmount hides the extra
        /// text without clearing it; any other value, negative included, shows it formatted.
        /// </summary>
        public void SetAmount(long amount, long extraAmount = 0)
        {
            _amountText.text = amount.GetCommaShortFormatCash();

            if (_extraText == null)
            {
                return;
            }

            _extraText.gameObject.SafeSetActive(extraAmount != 0);

            if (extraAmount != 0)
            {
                _extraText.text = extraAmount.GetPostAdditionCurrencyText();
            }
        }

        public void SetIcon(Sprite icon)
        {
            _image.sprite = icon;
        }

        public void SetHyperPowerActive(bool isActive)
        {
            _hyperPowerIndicator.SafeSetActive(isActive);
        }

        /// <summary>
        /// The amount, plus sign and resource icon are shown or hidden together.
        /// </summary>
        public void ShowHideAmount(bool doShow)
        {
            _amountText.gameObject.SafeSetActive(doShow);
            _plusText.SafeSetActive(doShow);
            _resourceIconContainer.SafeSetActive(doShow);
        }

        /// <summary>
        /// Bonus items use the inspector colour with shadows on; other items use their type's
        /// colour with shadows off. Awake must have run so that the shadows are cached.
        /// </summary>
        public void SetPurchaseItem(PurchaseItemType itemType, bool isBonus)
        {
            var textColor = itemType.ItemColor();

            _amountText.color = isBonus ? _bonusIndicationColor : textColor;

            if (!_shadows.IsNullOrEmpty())
            {
                foreach (var shadow in _shadows)
                {
                    shadow.enabled = isBonus;
                }
            }
        }
    }
}

/*
 * A UI badge for one perk, made of an icon, an amount line, a description line, an optional
 * extra-amount number with outlined text, and an optional description graphic. InitializePerk
 * looks up the perk's visual settings in a resources asset, copies them, applies any per-call
 * overrides, and then writes the icon, texts and colors from that copy. The other public methods
 * adjust a badge that is already set up: they swap or hide the icon, recolor texts, hide rows, or
 * switch between solo and grouped layout. Most serialized references are null-checked before use,
 * so a prefab can leave out some rows.
 */
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Shop
{
    public class PerksBadgeContainerView : MonoBehaviour
    {
        /// <summary>
        /// The scale applied to the icon and the description group when the badge is shown alone; a
        /// 100-unit icon becomes 140.
        /// </summary>
        private const float LARGE_DESCREPTION_SCALE_FACTOR = 1.4f;

        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Text _extraIndicator;
        [SerializeField]
        private Text _amountTextRow;
        [SerializeField]
        private Text _descriptionTextRow;
        [SerializeField]
        private GameObject _descriptionGraphicRow;
        [SerializeField]
        private HorizontalOrVerticalLayoutGroup _descriptionGraphicRowLayoutGroup;
        [SerializeField]
        private RectTransform _descriptionGroup;


        [SerializeField]
        private PerksBadgesResourcesSO _perkAssetResources;
        /// <summary>
        /// The perk type used when a caller passes none, or passes PerksType.None.
        /// </summary>
        [SerializeField]
        private PerksType _perksType;
        [SerializeField]
        private ToggleableVerticalHorizontalLayoutGroup _layoutGroup;

        /// <summary>
        /// Holds the settings copy made in InitializePerk, so that overrides do not change the
        /// asset's own entry.
        /// </summary>
        private PerksVisualSettings _perkVisualSettings;

        /// <summary>
        /// Sets the badge up from the serialized perk type with no overrides. The extra indicator
        /// is hidden and the amount row keeps whatever text it had.
        /// </summary>
        public void EnablePerk()
        {
            InitializePerk();
        }

        public void InitializePerk(string amount = null, int? extraAmountIndicator = null, Sprite iconSpriteOverride = null, Color? extraTextColorOverride = null, GameObject descriptionGraphic = null)
        {
            InitializePerk(_perksType, amount, extraAmountIndicator, iconSpriteOverride, extraTextColorOverride, descriptionGraphic);
        }

        public void InitializePerk(PerksType perkType, string amount = null, int? extraAmountIndicator = null, Sprite iconSpriteOverride = null, Color? extraTextColorOverride = null, GameObject descriptionGraphic = null)
        {
            // An explicit type wins over the serialized one; if both are None, the badge is left
            // completely untouched.
            var perkTypeToAccess = perkType != PerksType.None ? perkType : _perksType;

            if (perkTypeToAccess == PerksType.None)
            {
                return;
            }

            // A type that has no entry in the asset's map makes the Dictionary indexer throw
            // KeyNotFoundException.
            _perkVisualSettings = _perkAssetResources.VisualSettingsMap[perkTypeToAccess].GetCopy();
            if (_perkVisualSettings == null)
            {
                _perkVisualSettings = PerksVisualSettings.DefaultSettings;
            }

            // Binding the visual settings
            if (iconSpriteOverride != null)
            {
                _perkVisualSettings.IconSprite = iconSpriteOverride;
            }

            if (extraTextColorOverride.HasValue)
            {
                _perkVisualSettings.ExtraTextColor = extraTextColorOverride.Value;
            }

            // The extra indicator is shown only when a value is given. Otherwise it is hidden, so
            // setting the badge up again without a value clears an earlier number.
            if (extraAmountIndicator.HasValue)
            {
                SetExtraIndicatorText(extraAmountIndicator.Value, _perkVisualSettings.ExtraTextColor);
            }
            else if(_extraIndicator != null)
            {
                _extraIndicator.gameObject.SafeSetActive(false);
            }

            // A null amount leaves the amount row's previous text in place.
            if (amount != null)
            {
                SetAmountTextLine(amount, _perkVisualSettings.AmountFormat, _perkVisualSettings.ExtraTextColor);
            }

            // SetDescriptionTextRow calls ChangeTextsColor, so the amount row and the indicator
            // outlines also end up in ExtraTextColor.
            SetDescriptionTextRow(_perkVisualSettings);
            SetIconSprite(_perkVisualSettings);

            // The graphic is reparented under the row (SetParent keeps its world position by
            // default), and the description text is hidden so the graphic takes its place.
            if (_descriptionGraphicRow != null && descriptionGraphic != null)
            {
                descriptionGraphic.transform.SetParent(_descriptionGraphicRow.transform);
                if (_descriptionTextRow != null)
                {
                    _descriptionTextRow.gameObject.SafeSetActive(false);
                }
            }
        }

        /// <summary>
        /// Only the Image component is disabled and its GameObject stays active, so the element
        /// parented under it stays visible and follows the icon's transform.
        /// </summary>
        public void ReplaceIconWithOtherElement(RectTransform otherTransform)
        {
            if (_icon == null)
            {
                return;
            }

            _icon.SafeEnableComponent(false);
            otherTransform.SetParent(_icon.transform);
        }

        /// <summary>
        /// Re-enables the Image, which undoes ReplaceIconWithOtherElement; a null sprite leaves
        /// everything as it is.
        /// </summary>
        public void ChangeIconSprite(Sprite sprite)
        {
            if (_icon != null && sprite != null)
            {
                _icon.SafeEnableComponent(true);
                _icon.sprite = sprite;
            }
        }
        
        public void ChangeTextsColor(Color color)
        {
            // If either text row is missing, nothing is recolored, and that includes the extra
            // indicator outlines.
            if (_amountTextRow == null || _descriptionTextRow == null)
            {
                return;
            }

            _amountTextRow.color = color;
            _descriptionTextRow.color = color;

            SetExtraIndicatorColor(color);
        }

        public void DisableAmountsRow()
        {
            if (_amountTextRow == null)
            {
                return;
            }
            _amountTextRow.gameObject.SafeSetActive(false);
        }

        public void DisableDescriptionTextRow()
        {
            if (_descriptionTextRow == null)
            {
                return;
            }
            _descriptionTextRow.gameObject.SafeSetActive(false);
        }

        public void DisableDescriptionGraphicRow()
        {
            _descriptionGraphicRow.SafeSetActive(false);
        }

        public void DisableExtraAmount()
        {
            if (_extraIndicator == null)
            {
                return;
            }
            _extraIndicator.gameObject.SafeSetActive(false);
        }

        /// <summary>
        /// Solo mode makes the layout horizontal and scales the icon and description group by 1.4.
        /// Grouped mode makes it vertical and sets unit scale. The amount row is LowerCenter in
        /// both modes. Without a layout group, nothing changes at all.
        /// </summary>
        public void SetAsSoloBadge(bool isSolo)
        {
            if (_layoutGroup == null)
            {
                return;
            }

            _layoutGroup.IsVertical =  !isSolo;
            if (isSolo)
            {
                if (_amountTextRow != null)
                {
                    _amountTextRow.alignment = TextAnchor.LowerCenter;
                }

                if (_descriptionTextRow != null)
                {
                    _descriptionTextRow.alignment = TextAnchor.MiddleCenter;
                }

                if (_icon != null)
                {
                    _icon.rectTransform.localScale = Vector3.one * LARGE_DESCREPTION_SCALE_FACTOR;
                }

                if (_descriptionGroup != null)
                {
                    _descriptionGroup.localScale = Vector3.one * LARGE_DESCREPTION_SCALE_FACTOR;
                }

                if (_descriptionGraphicRowLayoutGroup != null)
                {
                    _descriptionGraphicRowLayoutGroup.childAlignment = TextAnchor.LowerCenter;
                }
            }
            else
            {
                if (_amountTextRow != null)
                {
                    _amountTextRow.alignment = TextAnchor.LowerCenter;
                }

                if (_descriptionTextRow != null)
                {
                    _descriptionTextRow.alignment = TextAnchor.UpperCenter;
                }

                if (_icon != null)
                {
                    _icon.rectTransform.localScale = Vector3.one;
                }

                if (_descriptionGroup != null)
                {
                    _descriptionGroup.localScale = Vector3.one;
                }

                if (_descriptionGraphicRowLayoutGroup != null)
                {
                    _descriptionGraphicRowLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
                }
            }
        }

        private void SetIconSprite(PerksVisualSettings perkVisualSettings)
        {
            if (_icon == null)
            {
                return;
            }

            _icon.sprite = perkVisualSettings.IconSprite;
        }

        private void SetDescriptionTextRow(PerksVisualSettings perkVisualSettings)
        {
            if (_descriptionTextRow == null)
            {
                return;
            }

            // A null perk name shows as empty text.
            _descriptionTextRow.text = perkVisualSettings.PerkName ?? string.Empty;
            ChangeTextsColor(perkVisualSettings.ExtraTextColor);
        }

        private void SetExtraIndicatorText(int extraAmountIndicator, Color strokeColor)
        {
            if (_extraIndicator == null)
            {
                return;
            }

            _extraIndicator.gameObject.SafeSetActive(true);
            _extraIndicator.text = extraAmountIndicator.ToString();

            SetExtraIndicatorColor(strokeColor);
        }

        /// <summary>
        /// The color goes to the Outline effects, not to the text itself; text with no Outline
        /// components is left unchanged.
        /// </summary>
        private void SetExtraIndicatorColor(Color strokeColor)
        {
            if (_extraIndicator == null)
            {
                return;
            }

            var allStrokes = _extraIndicator.GetComponents<Outline>();
            if(allStrokes.IsNullOrEmpty())
            {
                return;
            }

            foreach (Outline outline in allStrokes)
            {
                outline.effectColor = strokeColor;
            }
        }

        private void SetAmountTextLine(string amount, string textFormat, UnityEngine.Color textColor)
        {
            if (_amountTextRow == null)
            {
                return;
            }

            // AmountFormat is a composite format string: "x{0}" with amount "3" shows "x3", and
            // the default "{0}" shows "3".
            _amountTextRow.text = string.Format(textFormat, amount);
            ChangeTextsColor(textColor);
        }
    }
}

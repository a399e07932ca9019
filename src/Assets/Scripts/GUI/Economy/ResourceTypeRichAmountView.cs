/*
 * Draws a resource amount label and icon, and also colors the text's stroke and shadow effects
 * from the resource's visual setting. Light strokes, dark strokes and shadows each take the
 * matching color.
 */
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Economy
{
    public class ResourceTypeRichAmountView : ResourceTypeAmountView {
        [Header("Text Effects"), SerializeField]
        private Shadow[] _textLightStrokes;
        [SerializeField]
        private Shadow[] _textDarkStrokes;
        [SerializeField]
        private Shadow[] _textShadows;

        public override bool Draw(ResourceType resourceType, string amountText, bool isFlat = false, Color? flatIconColor = null, bool isAddition = false) {
            // With isAddition set, the amount text is run through the addition currency formatter
            // before it is shown.
            Label = isAddition ? StringFormattingUtils.GetAdditionCurrencyText(amountText) : amountText;
            ResourceTypeVisualSetting visualSetting = VisualSettingForResourceType(resourceType);
            SetIconSprite(isFlat ? visualSetting.FlatIcon : visualSetting.Icon);
            // With LockColors set, the icon, label and shadow colors keep their current values,
            // and only the text and sprite change.
            if (!LockColors) {
                // Flat icons take flatIconColor, or white when it is null; full icons are always
                // white.
                SetIconColor(isFlat ? flatIconColor ?? Color.white : Color.white);
                DrawText(visualSetting);
            }

            // Returns true only for a specific setting: false when the type is Unknown or when the
            // lookup returned the shared DefaultWhite instance (compared by reference).
            return visualSetting != ResourceTypeVisualSetting.DefaultWhite && resourceType != ResourceType.Unknown;
        }

        private void DrawText(ResourceTypeVisualSetting visualSetting) {
            // The label uses the same light color as the first stroke group.
            LabelColor = visualSetting.LightColor;
            DrawShadows(_textLightStrokes, visualSetting.LightColor);
            DrawShadows(_textDarkStrokes, visualSetting.DarkColor);
            DrawShadows(_textShadows, visualSetting.ShadowColor);
        }

        private void DrawShadows(Shadow[] shadows, Color color) {
            // Unassigned or empty arrays are skipped, so any of the three effect groups can be
            // left out in the inspector.
            if (shadows.IsNullOrEmpty<Shadow>()) {
                return;
            }

            foreach (Shadow shadow in shadows) {
                shadow.effectColor = color;
            }
        }
    }
}

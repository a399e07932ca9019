/*
 * Draws one conversion tier as its star count and resource amount. An override color, when given,
 * tints both the label and the icon; without one, the label uses the resource type's main color
 * and the icon stays white.
 */
using BoardKings.GUI.Economy;
using BoardKings.Utils;
using StickerSystem.Data;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook.Duplicates
{
    public class StickerStarsConversionTierView : MonoBehaviour
    {
        [SerializeField] private Text _starsText;
        [SerializeField] private ResourceTypeAmountView _amountView;

        public void Draw(StickerStarsConversionTier tierData, Color? overrideColor = null) {
            _amountView.Draw(tierData.Resource, overrideColor != null, overrideColor, false);
            var visualSettings = _amountView.VisualSettingForResourceType(tierData.Resource.MainResourcePart().Type);
            _starsText.text = tierData.Stars.ToString();
            _amountView.LabelColor = overrideColor ?? visualSettings.MainColor;
            _amountView.SetIconColor(overrideColor ?? Color.white);
        }
    }
}

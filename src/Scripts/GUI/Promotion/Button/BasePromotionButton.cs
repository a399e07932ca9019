/*
 * Places a promotion button at its Coordinates offsets, names its popup element and sets its
 * image, sizing the rect to the sprite texture's pixel dimensions.
 */
using BoardKings.GUI.Popup;
using BoardKings.LoginSettings;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Promotion
{
    public class BasePromotionButton : MonoBehaviour
    {
        [SerializeField]
        protected RectTransform _burronRect;
        [SerializeField]
        protected PopupElementView _buttonViewElement;
        [SerializeField]
        private Image _buttonImage;

        public void InitPromotionButton(Coordinates coordinates, string buttonName, Sprite sprite)
        {
            _burronRect.anchoredPosition = new Vector2(coordinates.XOffset, coordinates.YOffset);
            _buttonViewElement.ElementName = buttonName;
            _buttonImage.sprite = sprite;
            // Size comes from the texture, so the button matches the downloaded image pixel for
            // pixel.
            _burronRect.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
        }
    }
}

/*
 * Promotion button that also shows a price string, which the caller passes in already formatted.
 */
using BoardKings.LoginSettings;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Promotion
{
    public class InAppPromotionButton : BasePromotionButton
    {
        [SerializeField]
        private Text _priceText;

        public void InitPromotionButton(Coordinates coordinates, string buttonName, Sprite sprite, string formattedPrice)
        {
            InitPromotionButton(coordinates, buttonName, sprite);

            _priceText.text = formattedPrice;
        }
    }
}

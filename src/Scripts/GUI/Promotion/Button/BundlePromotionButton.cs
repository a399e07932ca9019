/*
 * Promotion button that also shows a gem amount, formatted with comma grouping after the base
 * setup.
 */
using BoardKings.LoginSettings;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Promotion
{
    public class BundlePromotionButton : BasePromotionButton
    {
        [SerializeField]
        private Text _gemTextAmount;

        public void InitPromotionButton(Coordinates coordinates, string buttonName, Sprite sprite, int amountOfGems)
        {
            InitPromotionButton(coordinates, buttonName, sprite);
            _gemTextAmount.text = StringFormattingUtils.GetCommaCurrency(amountOfGems);
        }
    }
}

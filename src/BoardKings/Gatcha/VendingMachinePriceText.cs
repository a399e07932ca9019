/*
 * Shows a price in a UI text, writing the FREE label instead of a number when the price is zero or
 * negative, and shows the icon only for positive prices.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Gatcha
{
    internal class VendingMachinePriceText : MonoBehaviour
    {
        private const string FREE = "FREE";

        [SerializeField]
        private Text _text;

        [SerializeField]
        private GameObject _icon;

        public void SetIconVisible(bool visible)
        {
            _icon.SetActive(visible);
        }

        public void SetPrice(int price)
        {
            _text.text = price > 0
                             ? price.ToString()
                             : FREE;

            // SetPrice also sets the icon, replacing any earlier SetIconVisible call.
            _icon.SetActive(price > 0);
        }
    }
}

/*
 * Sets a badge's text and background sprite through references assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Inventory
{
    public class InventoryDuplicateBadgeView : MonoBehaviour
    {
        [SerializeField]
        private Text _duplicateText = null;

        [SerializeField]
        private Image _backgroundImage = null;

        public void UpdateDuplicateText(string text)
        {
            this._duplicateText.text = text;
        }

        public void UpdateBackgroundImageSprite(Sprite sprite)
        {
            this._backgroundImage.sprite = sprite;
            // A null sprite hides the image instead of drawing it empty.
            this._backgroundImage.enabled = (sprite != null);
        }
    }
}

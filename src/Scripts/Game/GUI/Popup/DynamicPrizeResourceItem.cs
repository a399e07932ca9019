/*
 * Shows one prize line of an amount and an icon, with styled text. SetColors adds a Shadow to the
 * text if none is assigned. If no outlines are assigned, it collects the Outline components on the
 * text's GameObject. SetText hides the whole item for a zero amount.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class DynamicPrizeResourceItem : MonoBehaviour
    {
        private const float SHADOW_DISTANCE = 8f;
        [SerializeField] private Text _resourceText;
        [SerializeField] private Image _iconImage;
        [SerializeField] private Shadow _shadow;
        [SerializeField] private System.Collections.Generic.List<Outline> _resourceTextOutlines = new System.Collections.Generic.List<Outline>();

        public BoardKings.Economy.PurchaseItemType ItemType;

        public void SetColors(Color innerColor, Color outlineColor, Color shadowColor)
        {        
            if(_shadow == null)
            {
                _shadow = _resourceText.gameObject.AddComponent<Shadow>();
            }
            // If the text's GameObject has no Outline components, the list stays empty and this
            // lookup runs again on the next call.
            if(_resourceTextOutlines.Count < 1)
            {
                _resourceTextOutlines = _resourceText.gameObject.GetComponents<Outline>().ToList();
            }  
                
            _resourceText.color = innerColor;
            _resourceTextOutlines.ForEach(o => o.effectColor = outlineColor);
            // Places the shadow 8 units straight down, at (0, -8).
            _shadow.effectDistance = Vector2.down * SHADOW_DISTANCE;            
            _shadow.effectColor = shadowColor;
        }

        /// <summary>
        /// Only exactly zero hides the item. Any other amount, including a negative one, shows the
        /// item with the formatted text.
        /// </summary>
        public void SetText(long amount)
        {
            if(amount == 0)
            {
                BoardKings.Utils.GameObjectUtils.SafeSetActive(gameObject, false);
                return;
            }
            BoardKings.Utils.GameObjectUtils.SafeSetActive(gameObject, true);
            _resourceText.text = BoardKings.Utils.StringFormattingUtils.GetCommaShortFormatCash(amount);
        }

        public void SetIcon(Sprite icon)
        {
            _iconImage.sprite = icon;
        }
        /// <summary>
        /// Scales the item uniformly on all three axes. A size of 1 restores the normal scale.
        /// </summary>
        public void SetSize(float size)
        {
            gameObject.transform.localScale = Vector3.one * size;            
        }
    }
}

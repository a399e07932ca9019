/*
 * Fills one trigger row of the sticker tutorial: the bundle's color tints the circle and bar
 * images, its icon sets the sprite, and the text shows the description from the trigger data. The
 * animation act clones a hidden template of this view and calls SetView once for each matched
 * trigger.
 */
using BoardKings.StickerSystem;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook.Tutorial
{
    public class StickerTutorialTriggerView : MonoBehaviour
    {
        #region Unity Inspector Variables
        
        [SerializeField] private Image _circleImage;
        [SerializeField] private Image _barImage;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _description;
        
        #endregion

        #region Public Methods and Fields

        public void SetView(StickerTutorialTriggerBundle bundle, string description)
        {
            _circleImage.color = bundle.TriggerColor;
            _barImage.color = bundle.TriggerColor; 
            _icon.sprite = bundle.TriggerIcon;
            _description.text = description;
        }
        
        #endregion
    }
}

/*
 * Reward panel for a sticker set that adds a settable title text to the base reward panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
    public class StickerSetRewardPanel: BaseStickerRewardPanel
    {
        [SerializeField]
        private Text _titleText;

        public void SetTitle(string title)
        {
            _titleText.text = title;
        }
    }
}

/*
 * Inspector-editable look of one lucky-sticker cell: a GiftType key, sprites for the on and off
 * states, a gift name, matching colour sets for active and inactive display, and a particle
 * effect. LuckyStickerMiniGameAssets.GetCellInfo finds a cell by its GiftType.
 */
using UnityEngine;

namespace BoardKings.Stickerbook.Minigames
{
    [System.Serializable]
    public class LuckyStickerCellInfo 
    {       
        [Header("Main Icon Info")]
        [Tooltip("For Mapping GiftValues")]
        public string GiftType;
        public Sprite CellSprite;
        public Sprite CellOffSprite;
        public string GiftName;
        [Space(10)]
        [Header("Active")]
        public Color BackColor;
        public Color InnerBackColor;
        public Color BackPatternColor;
        public Color TextColor;
        public Color TextShadowColor;
        [Space(10)]
        [Header("Not Active")]
        public Color BackOffColor;
        public Color InnerBackOffColor;
        public Color BackPatternOffColor;
        public Color TextOffColor;
        public Color TextOffShadowColor;

        public ParticleSystem GiftParticle;
    }
}

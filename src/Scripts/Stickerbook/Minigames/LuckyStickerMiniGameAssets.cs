/*
 * ScriptableObject asset holding lucky-sticker mini-game art: the cell list, sprites, materials, a
 * text colour, an effect prefab, a star visual config and tooltip strings, with a lookup of cells
 * by gift type.
 */
using System.Collections.Generic;
using BoardKings.StickerSystem;
using UnityEngine;

namespace BoardKings.Stickerbook.Minigames
{
    [CreateAssetMenu(menuName="Scriptables/LuckyStickerMiniGameAssets")]
    public class LuckyStickerMiniGameAssets : ScriptableObject {

        public const string ASSET_NAME = "luckystickerminigameassets";

        public List<LuckyStickerCellInfo> Cells;
        public Sprite LuckyStickerBack;
        public Sprite LuckyStickerLogo;
        public Sprite LuckyStickerFlatLogo;
        public Sprite LuckyStickerBadge;

        public Material LuckyStickerBackMaterial;
        public Material LuckyStickerLogoMaterial;

        // Color for the Gift Text label (Rations & amounts)
        public Color LuckyStickerTextColor;

        public GameObject LuckyStickerFx;

        public StarVisualConfig LuckyConfig;
        public List<string> MiniGameTooltips;

        /// <summary>
        /// Returns the first cell whose GiftType equals cellType exactly; an unknown type falls
        /// back to Cells[0], and an empty list throws.
        /// </summary>
        public LuckyStickerCellInfo GetCellInfo(string cellType){
            foreach(var c in Cells){
                if(c.GiftType.Equals(cellType)){
                    return c;
                }
            }
            return Cells[0];
        }
    }
}

/*
 * Holds display data for a sticker pack: sprites, materials, rarity and flags for each sticker,
 * plus the pack material and trigger data. It also provides a comparer that orders sticker entries
 * by rarity level.
 */
using System.Collections.Generic;
using BoardKings.GUI.StickerBook;
using UnityEngine;

namespace BoardKings.StickerSystem
{
    public class StickerPackData
    {
        public List<StickerData> StickersData;
        public Material PackMaterial;
        public PackRewardTriggerData TriggerData;

        /// <summary>
        /// StickersData starts as an empty list, so entries can be added without a null check.
        /// </summary>
        public StickerPackData()
        {
            StickersData = new List<StickerData>();
        }
    }
    
    public class StickerData
    {
        public Sprite FlatImage;
        public Sprite FlatFrame;
        public Sprite BackLogo;
        public Material BackLogoMat;
        public StickerRarityType Rarity;

        public bool IsNew;
        public bool IsLucky;
    }

    public class StickerRaritySort : IComparer<StickerData>
    {
        /// <summary>
        /// Orders ascending by Rarity.ToLevel(), with nulls first and two nulls equal. Equal levels
        /// return 0, and List.Sort is not stable, so stickers of the same level may swap places.
        /// </summary>
        public int Compare(StickerData x, StickerData y)
        {
            if (x == null && y == null) {
                return 0;
            }

            if (x == null) {
                return -1;
            }

            if (y == null) {
                return 1;
            }

            if (x.Rarity.ToLevel() > y.Rarity.ToLevel()) {
                return 1;
            }

            if (x.Rarity.ToLevel() < y.Rarity.ToLevel()) {
                return -1;
            }

            return 0;
        }
    }
}

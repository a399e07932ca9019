/*
 * Holds looks shared by an album's stickers: materials and colors for empty stickers, three star
 * color sets for the inactive, active and darkened states, and flat frame sprites.
 */
using System;
using BoardKings.StickerSystem.Definitions;
using UnityEngine;

namespace BoardKings.StickerSystem
{
    [CreateAssetMenu(fileName = "GeneralSticker", menuName = ("Scriptables/StickerBook/General Sticker Assets"))]
    public class StickerAlbumStickerAssets : ScriptableObject
    {
        public const string ASSET_NAME = "generalsticker";
        
        public Material EmptyBackMaterial;
        public Material EmptyLogoMaterial;
        public Color EmptyTextColor;
        public Color EmptyBackColor;
        
        public StarVisualConfig InactiveConfig;
        public StarVisualConfig ActiveConfig;
        public StarVisualConfig DarkenConfig;
        /// <summary>
        /// Each entry pairs a string id with a frame sprite.
        /// </summary>
        public StickerStyleFlat[] Styles;
    }
    
    [Serializable]
    public class StickerStyleFlat
    {
        public string Id;
        public Sprite Frame;
    }
    
    [Serializable]
    public class StarVisualConfig
    {
        /// <summary>
        /// Stroke, fill and shadow colors for one star state.
        /// </summary>
        public Color StokeColor;
        public Color FillColor;
        public Color ShadowColor;
    }
}

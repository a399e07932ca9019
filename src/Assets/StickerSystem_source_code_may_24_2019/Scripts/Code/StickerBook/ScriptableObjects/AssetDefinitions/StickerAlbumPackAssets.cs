/*
 * Lists the looks of sticker packs, stored as an editor-created asset. Each skin pairs a string id
 * with a pack material, a separate on-board material, an indication sprite and a color.
 */
using System;
using BoardKings.StickerSystem.Definitions;
using UnityEngine;

namespace BoardKings.StickerSystem
{
    [CreateAssetMenu(fileName = "Packs", menuName = ("Scriptables/StickerBook/Pack Assets"))]
    public class StickerAlbumPackAssets : ScriptableObject
    {
        public const string ASSET_NAME = "packs";
        public StickerPackSkin[] PackSkins;
    }

    [Serializable]
    public class StickerPackSkin
    {
        /// <summary>
        /// Ids are plain strings, and the tooltip lists the expected values.
        /// </summary>
        [Tooltip("Should be �Basic�, �Nice�, or �Super�")]
        public string SkinId;
        public Material PackMaterial;
        public Material PackOnBoardMaterial;
        public Sprite IndicationSprite;
        public Color PackColor;
    }
}

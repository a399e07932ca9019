/*
 * Holds one sticker's parallax prefab, referenced through its layer-definitions component, as an
 * asset created from the editor menu.
 */
using UnityEngine;
using BoardKings.StickerSystem.Definitions;

namespace BoardKings.StickerSystem
{
    [CreateAssetMenu(fileName = "StickerParallax", menuName = ("Scriptables/StickerBook/Sticker Parallax Assets"))]
    public class StickerParallaxAssets : ScriptableObject
    {
        public const string ASSET_NAME = "stickerparallax";
        
        public StickerLayerDefinitions ParallaxPrefab;
    }
}

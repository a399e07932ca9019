/*
 * Top-level asset for one sticker book: a string id, its album-wide asset bundle, and one asset
 * bundle per sticker.
 */
using UnityEngine;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.AssetBundles;
using StickerSystem.AssetBundles.AssetDefinitions;

namespace BoardKings.StickerSystem
{
    [CreateAssetMenu(fileName = "StickerBookBundle", menuName = ("Scriptables/Sticker Book Bundle"))]
    public class StickerBookBundle : ScriptableObject
    {
        public string Id;
        public StickerAlbumBundle Album;
        public StickerBundle[] Stickers;
    }
}

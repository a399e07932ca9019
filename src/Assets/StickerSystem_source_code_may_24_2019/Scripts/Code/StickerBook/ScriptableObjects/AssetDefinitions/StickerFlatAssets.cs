/*
 * Holds the flat image of one sticker as an editor-created asset.
 */
using UnityEngine;

namespace BoardKings.StickerSystem
{
    [CreateAssetMenu(fileName = "StickerFlat", menuName = ("Scriptables/StickerBook/Sticker Flat Assets"))]
    public class StickerFlatAssets : ScriptableObject
    {
        public const string ASSET_NAME = "stickerflat";
        
        public Sprite FlatImage;
    }
}

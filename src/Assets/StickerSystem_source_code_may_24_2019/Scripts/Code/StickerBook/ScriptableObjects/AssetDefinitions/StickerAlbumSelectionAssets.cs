/*
 * Holds one sprite for album selection, stored as an editor-created asset with a lowercase name
 * constant.
 */
using UnityEngine;

namespace BoardKings.StickerSystem
{
    [CreateAssetMenu(fileName = "Selection", menuName = ("Scriptables/StickerBook/Album Selection Assets"))]
    public class StickerAlbumSelectionAssets : ScriptableObject
    {
        public const string ASSET_NAME = "selection";
        public Sprite AlbumSelectionImage;
    }
}

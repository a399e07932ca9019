/*
 * Lists the visuals of each sticker set in an album. Each set has a string id, sticker back, logo
 * and title sprites, and a banner color.
 */
using System;
using UnityEngine;

namespace BoardKings.StickerSystem
{
    [CreateAssetMenu(fileName = "Sets", menuName = ("Scriptables/StickerBook/Album Set Assets"))]
    public class StickerAlbumSetAssets : ScriptableObject
    {
        public const string ASSET_NAME = "sets";
        public StickerSetBundle[] Sets;
    }
    
    [Serializable]
    public class StickerSetBundle
    {
        public string Id;

        public Sprite SetStickerBack;
        public Sprite SetLogo;
        public Sprite SetTitleImage;
        
        public Color BannerColor;
    }
}

/*
 * Holds the album index page's caption logo plus its text, progression and set-selection slider
 * colors. Its default file name from the editor menu is Styles, the same as the style assets.
 */
using UnityEngine;

namespace StickerSystem.AssetBundles.AssetDefinitions
{
    [CreateAssetMenu(fileName = "Styles", menuName = ("Scriptables/StickerBook/Album Index Page Assets"))]
    public class StickerAlbumIndexPageAssets : ScriptableObject
    {
        public const string ASSET_NAME = "index";
        
        public Sprite AlbumCaptionLogo;
        public Color TextColor;
        public Color ProgressionColor;
        public Color AlbumSetSelectionSliderColor;
    }
}

/*
 * Holds the art, colors and sizes for one sticker album's book. This covers the opening letter and
 * the cover, story text and tutorial header styling, and the banner, progress and prize visuals.
 * Unity serializes it as an asset created from the editor menu.
 */
using UnityEngine;

namespace BoardKings.StickerSystem
{
    [CreateAssetMenu(fileName = "Book", menuName = ("Scriptables/StickerBook/Album Book Assets"))]
    public class StickerAlbumBookAssets : ScriptableObject
    {
        public const string ASSET_NAME = "book";

        public Sprite OpeningLetterImage;
        public Sprite CoverLogo;
        public Sprite CoverPattern;
        public Vector2 CoverPatternSize;
        public Material AlbumMaterial;
        public Color CoverColor;
        
        public int StoryTextSize;
        public Color TutorialHeadersBackgroundColor;
        public Color TutorialHeadersQuestionColor;
        
        public Texture BannerPattern;
        public Color ProgressColor;
        public Color IndexBannerColor;
        public Sprite PrizeLandmarkSprite;
    }
}

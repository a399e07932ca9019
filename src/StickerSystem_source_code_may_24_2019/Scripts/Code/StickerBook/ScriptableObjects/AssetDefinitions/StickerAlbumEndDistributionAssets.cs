/*
 * References a RectTransform of dynamic content for the album's end distribution, as an
 * editor-created asset.
 */
using UnityEngine;

namespace BoardKings.StickerSystem
{
    [CreateAssetMenu(fileName = "EndDistribution", menuName = ("Scriptables/StickerBook/End Distribution Assets"))]
    public class StickerAlbumEndDistributionAssets : ScriptableObject
    {
        public const string ASSET_NAME = "enddistribution";
        public RectTransform DynamicContent;
    }
}

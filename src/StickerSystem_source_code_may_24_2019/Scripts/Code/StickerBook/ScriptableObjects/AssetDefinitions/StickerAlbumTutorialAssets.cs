/*
 * Lists tutorial triggers, each with a string id, an icon sprite and a color, stored as an asset
 * created from the editor menu.
 */
using System;
using UnityEngine;

namespace BoardKings.StickerSystem
{
    [CreateAssetMenu(fileName = "Tutorial", menuName = ("Scriptables/StickerBook/Tutorial Assets"))]
    public class StickerAlbumTutorialAssets : ScriptableObject
    {
        public const string ASSET_NAME = "tutorial";
        public StickerTutorialTriggerBundle[] Triggers;
    }
    
    [Serializable]
    public class StickerTutorialTriggerBundle
    {
        public string Id;
        public Sprite TriggerIcon;
        public Color TriggerColor;
    }
}

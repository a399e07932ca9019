/*
 * Lists sticker frame styles, stored as an editor-created asset. Each style pairs a string id with
 * a frame material and with outer stroke, inner stroke and inner shadow colors.
 */
using System;
using BoardKings.StickerSystem.Definitions;
using UnityEngine;

namespace BoardKings.StickerSystem
{
    [CreateAssetMenu(fileName = "Styles", menuName = ("Scriptables/StickerBook/Style Assets"))]
    public class StickerAlbumStyleAssets : ScriptableObject
    {
        public const string ASSET_NAME = "styles";
        public StickerStyle[] Styles;
    }
    
    [Serializable]
    public class StickerStyle
    {
        public string Id;
        public Material FrameMaterial;
        public Color ColorStrokeOuter;
        public Color ColorStrokeInner;
        public Color ColorShadowInner;
    }
}

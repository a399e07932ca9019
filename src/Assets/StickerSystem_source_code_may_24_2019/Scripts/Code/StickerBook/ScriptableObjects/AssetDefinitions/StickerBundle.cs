/*
 * Pairs a sticker's string id with its parallax and flat asset definitions.
 */
using UnityEngine;
using System;
using BoardKings.StickerSystem;

namespace BoardKings.StickerSystem.AssetBundles
{
    [Serializable]
    public class StickerBundle
    {
        public string Id;
        public StickerParallaxAssets ParallaxAssets;
        public StickerFlatAssets FlatAssets;
    }
}

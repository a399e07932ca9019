/*
 * Serializable scale and list of positions for laying out stickers.
 */
using System;
using UnityEngine;

namespace BoardKings.StickerSystem
{
    [Serializable]
    public class StickerSetAnimationData
    {
        public float StickerScale;
        public Vector3[] StickerPositions;
    }
}

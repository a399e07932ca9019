/*
 * Inspector-set decal settings for one building type: the sprite, the text font size, and decal
 * and text tints that both default to white.
 */
using System;
using BoardKings.Building;
using UnityEngine;

namespace BoardKings.Path.Data
{
    [Serializable]
    public class SingleTileDecalData
    {
        public BuildingType BuildingType;
        public Sprite Decal;
        public int TextFontSize;
        public Color DecalColor = Color.white;
        public Color TextColor = Color.white;
    }
}

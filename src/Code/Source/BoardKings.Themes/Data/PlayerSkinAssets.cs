/*
 * Player skin assets behind IPlayerSkinAssets: main and special materials, alpha materials keyed
 * by AvatarType, avatar GameObjects keyed by name, and a gold box lid material.
 */
using BoardKings.Themes.ContentData;
using System.Collections.Generic;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Themes.Data
{
    public class PlayerSkinAssets : IPlayerSkinAssets
    {
        public Material PlayerSkinMap { get; set; }
        public Dictionary<AvatarType, Material> PlayerSkinAlphaMap { get; set; }
        public Material PlayerSkinMapSpecial { get; set; }
        public Dictionary<string, GameObject> AvatarsByName { get; set; }
        public Material GoldBoxBottomLid { get; set; }
    }
}

/*
 * Declares the materials and avatar prefabs a player skin supplies; ThemeUtils.ChangeSkin reads
 * only PlayerSkinMap from it.
 */
using System.Collections.Generic;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Themes.Data
{
    public interface IPlayerSkinAssets
    {
        Material PlayerSkinMap { get; }
        Dictionary<AvatarType, Material> PlayerSkinAlphaMap { get; }
        Material PlayerSkinMapSpecial { get; }
        Dictionary<string, GameObject> AvatarsByName { get; }
        Material GoldBoxBottomLid { get; }
    }
}

/*
 * Groups the three avatar-skin materials: the main map, the alpha map and the special map.
 */
using UnityEngine;

namespace BoardKings.Themes.Data
{
	public class AvatarSkinAssets
	{
		public Material PlayerSkinMap { get; set; }
		public Material PlayerSkinAlphaMap { get; set; }
		public Material PlayerSkinSpecialMap { get; set; }
	}
}

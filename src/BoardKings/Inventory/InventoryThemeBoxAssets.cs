/*
 * Serializable set of a theme's box, mini board and logo assets, tagged with the theme name.
 */
using System;

using UnityEngine;

namespace BoardKings.Inventory
{
	[Serializable]
	public class InventoryThemeBoxAssets
	{
		public GameObject Box;
		public GameObject MiniBoard;
		public Sprite Logo;
		public string ThemeName;
	}
}

/*
 * Holds one settable material for a dice skin.
 */
using UnityEngine;
using BoardKings.Themes.Data;

namespace BoardKings.Themes.Data
{
	public interface IDiceSkinAssets
	{
		Material DiceSkinMap { get; set; }
	}
}

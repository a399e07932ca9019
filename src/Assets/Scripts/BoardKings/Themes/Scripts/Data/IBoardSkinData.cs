/*
 * Board skin data: a skin id, an immediate flag, five materials, a settable shadow color and
 * background data, and layout data.
 */
using BoardKings.Layouts.Theme;
using UnityEngine;

namespace BoardKings.Themes.Data
{
	public interface IBoardSkinData
	{
		bool Immediate { get; }

		int SkinId { get; }

		Material ColorMap { get; }

		Material ColorMapDiffuse { get; }

		Material ColorMapUnlit { get; }

		Material Unlit { get; }

		Material MatcapGlass { get; }

		ScriptableColor ShadowColor { get; set; }

		ScriptableBGData BGData { get; set; }

		ThemeLayoutData ThemeLayoutData { get; }
	}
}

/*
 * Bundles what a board skin needs, behind IBoardSkinData: a skin id, an Immediate flag, five
 * materials, a shadow colour, background data and layout data.
 */
using BoardKings.Layouts.Theme;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Themes.Data
{
    public class BoardSkinData : IBoardSkinData
    {
        public bool Immediate { get; set; }
        public int SkinId { get; set; }
        public Material ColorMap { get; set; }
        public Material ColorMapDiffuse { get; set; }
        public Material ColorMapUnlit { get; set; }
        public Material Unlit { get; set; }
        public Material MatcapGlass { get; set; }
        public ScriptableColor ShadowColor { get; set; }
        public ScriptableBGData BGData { get; set; }
        public ThemeLayoutData ThemeLayoutData { get; set; }
    }
}

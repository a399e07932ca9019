using UnityEngine;

namespace BoardKings.Layouts.Theme
{
    /// <summary>
    /// How a theme dresses a layout: its board, its glue and its tiles
    /// </summary>
    public class ThemeLayoutData : ScriptableObject
    {
        public ThemeBoardData Board = new ThemeBoardData();
        public ThemeGlueData Glue = new ThemeGlueData();
        public ThemeTileData Tile = new ThemeTileData();
    }

    [System.Serializable]
    public class ThemeBoardData
    {
        public Material Mat;
    }

    [System.Serializable]
    public class ThemeGlueData
    {
        public GameObject[] Models = new GameObject[0];
    }

    [System.Serializable]
    public class ThemeTileData
    {
        public Material RegularBase;
        public Material Fixed;
    }
}

using UnityEngine;

namespace BoardKings.Layouts.Definitions
{
    /// <summary>
    /// For one theme: which colour channels of the board's mask the board material ignores
    /// </summary>
    [System.Serializable]
    public class BoardMaterialValues
    {
        public string ThemeName;
        public Vector4 IgnoreChannels;
    }
}

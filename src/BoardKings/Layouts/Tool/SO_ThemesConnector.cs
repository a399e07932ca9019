using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    // Resources/Themes/ThemesConnections: the names of the theme folders
    public class SO_ThemesConnector : ScriptableObject
    {
        public List<string> Folders = new List<string>();
    }
}

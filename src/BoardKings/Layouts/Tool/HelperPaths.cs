/*
 * Collects path and asset-name constants for layouts, themes and dice recordings, plus helpers
 * that list folders and build paths. The listing methods read subfolder names from disk with
 * DirectoryInfo. The path builders prefix Application.dataPath, so their results are absolute.
 * GetThemePath instead loads a connector asset from Resources and returns a path relative to
 * Resources.
 */
using UnityEngine;

using System.Collections.Generic;
using System.IO;

namespace BoardKings.Layouts.Tool
{
    public class HelperPaths
    {
        public const string ICONS = "Assets/FenraFen/Editor/ToolUi/";

        /// <summary>
        /// Project-relative and starting with Assets; LAYOUTS_FOLDER_NO_ASSETS names the same
        /// folder without that prefix for joining onto Application.dataPath.
        /// </summary>
        public const string LAYOUTS_FOLDER = "Assets/Editor/Layouts";
        public const string FELLOWSHIP_CHUNKS = "Assets/Editor/Fellowship/Chunks";
        public const string FELLOWSHIP_PATHS = "Assets/Editor/Fellowship/Paths";

        public const string THEMES_FOLDER = "Assets/Editor/Themes";

        public const string RESOURCES = "Resources";
        public const string LAYOUTS = "Layouts";

        public const string Themes = "Themes";
        public const string Board = "Board";
        public const string Glue = "Glue";
        public const string Tiles = "Tiles";
        public const string Dice = "Dice";

        public const string SO_THEMES_CONNECTIONS_NAME = "ThemesConnections";
        public const string FOLDER_NAME_DICE_RECORDS = "DiceRecordings";
        public const string JSON_ASSET_NAME = "animation_data";
        public const string LAYOUT_CONFIG_ASSET_NAME = "LayoutConfig";
        public const string EXPORT_LAYOUT_PREFAB_PATH = "Assets/FenraFen/Prefabs/Export_Layout.prefab";
        public const string LAYOUTS_FOLDER_NO_ASSETS = "Editor/Layouts";
        public const string ASSET_NAME_BOARD = "BoardPrefab";
        public const string ASSET_NAME_BOARD_MODEL = "BoardModel";
        public const string ASSET_NAME_MASK = "Mask";
        public const string CONNECTIONS_FOR_SERVER_ASSET_NAME = "Layout_Connections";

        /// <summary>
        /// Joins two parts with a single slash.
        /// </summary>
        const string FORMATOR_CONNECT = "{0}/{1}";

        /// <summary>
        /// Returns only the names of immediate subfolders; files and deeper folders are skipped,
        /// and DirectoryInfo.GetDirectories throws if the path does not exist.
        /// </summary>
        public static List<string> GetThemesFoldersNames(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            List<string> folders = new List<string>();
            foreach (var item in dir.GetDirectories())
            {
                folders.Add(item.Name);
            }
            return folders;
        }

        public static List<string> GetExistingLayoutNames()
        {
            List<string> layouts = new List<string>();
            DirectoryInfo dir = new DirectoryInfo(PathToLayoutsDirectory());
            foreach (var item in dir.GetDirectories())
            {
                layouts.Add(item.Name);
            }
            return layouts;
        }

        public static string PathToThemesEditor()
        {
            // Same folder as THEMES_FOLDER, written without the Assets prefix because
            // Application.dataPath already ends in the Assets folder.
            return string.Format(FORMATOR_CONNECT, Application.dataPath, "Editor/Themes");
        }

        public static string PathToThemesResources()
        {
            return string.Format(FORMATOR_CONNECT, Application.dataPath, RESOURCES + "/" + Themes);
        }

        public static string PathToLayoutsDirectory()
        {
            // Unlike the other path builders, this result ends with a slash.
            return string.Format("{0}/{1}/", Application.dataPath, HelperPaths.LAYOUTS_FOLDER_NO_ASSETS);
        }

        public static string GetThemePath(string themeName)
        {
            // Loads Themes/ThemesConnections from a Resources folder and reads its folder names.
            SO_ThemesConnector themesConnector = (SO_ThemesConnector)Resources.Load(string.Format(FORMATOR_CONNECT, Themes, SO_THEMES_CONNECTIONS_NAME));

            var foldersNames = themesConnector.Folders;
            string folderName = string.Empty;
            foreach (var name in foldersNames)
            {
                // Substring match: the first folder whose name contains themeName wins; with no
                // match folderName stays empty and the method returns "Themes//".
                if (name.Contains(themeName))
                {
                    folderName = name;
                    break;
                }
            }
            return (Themes + "/" + folderName + "/");
        }
    }
}

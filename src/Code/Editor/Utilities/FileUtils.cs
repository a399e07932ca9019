/*
 * Formats paths under the Assets folder: folder paths are normalised to end in exactly one
 * trailing slash, file names get their extension from a format string, and GetPrefabFilePath joins
 * the two.
 */
namespace BoardKings.CustomTools.Utilities
{
    public static class FileUtils
    {
        private const string FULL_PATH_FORMAT = "Assets/{0}";
        private const string LOAD_ERROR_FORMAT = "Asset {0} does not exist";
        private const string PATH_DELIMITER = "/";

        private const string PREFAB_FILE_FORMAT = "{0}.prefab";
        private const string MATERIAL_FILE_FORMAT = "{0}.mat";
        private const string MODEL_FILE_FORMAT = "{0}.fbx";

        public static string GetAssetsFullFilePath(string sourceFolder, string fullFileName)
        {
            // The file name is appended directly after the trailing slash, so a name starting with
            // '/' would produce a doubled slash.
            return GetAssetsFullFolderPath(sourceFolder) + fullFileName;
        }

        public static string GetAssetsFullFolderPath(string relativePath)
        {
            string path = string.Format(FULL_PATH_FORMAT, relativePath);
            // Example: "Models" and "Models/" both give "Assets/Models/"; an empty string gives
            // "Assets/", which already ends in the delimiter.
            if(!path.EndsWith(PATH_DELIMITER))
            {
                return path + PATH_DELIMITER;
            }
            
            return path;
        }

        public static string GetModelFilename(string modelName)
        {
            return string.Format(MODEL_FILE_FORMAT, modelName);
        }

        public static string GetMaterialFilename(string materialName)
        {
            return string.Format(MATERIAL_FILE_FORMAT, materialName);
        }

        public static string GetPrefabFilename(string prefabName)
        {
            return string.Format(PREFAB_FILE_FORMAT, prefabName);
        }

        /// <summary>
        /// Example: ("Tower", "Prefabs") gives "Assets/Prefabs/Tower.prefab".
        /// </summary>
        public static string GetPrefabFilePath(string prefabName, string relativeParentDirectory)
        {
            string filename = GetPrefabFilename(prefabName);
            return GetAssetsFullFilePath(relativeParentDirectory, filename);
        }
    }
}

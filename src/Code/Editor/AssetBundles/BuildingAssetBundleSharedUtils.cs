/*
 * Builds Resources-relative paths for regular and dependency building prefabs, and writes and
 * reads the JSON mapping records for generated asset bundles. Each save method serialises its
 * records and writes them under its root below the project's Assets folder. Each JSON file lands
 * inside a Resources directory under the name that its load method passes to Resources.Load
 * without the extension, so a record set has to be saved before it can be loaded. Loading throws
 * when that resource is missing.
 */
using System;
using System.IO;
using System.Text;
using BoardKings.Building.BuildingLoader.AssetBundles;
using MideRel.Utils;
using UnityEngine;

namespace BoardKings.CustomTools.AssetBundles
{
    public static class BuildingAssetBundleSharedUtils
    {
        /// <summary>
        /// Asset name every building prefab carries inside its bundle;
        /// GetAssetBundleBuildingResourceName appends it to the building folder name.
        /// </summary>
        public const string ASSET_BUNDLE_BUILDING_PREFAB_ASSET_NAME = "Building";

        private const string ASSETS_PATH_PREFIX = "Assets";
        /// <summary>
        /// Both roots end in a Resources folder, so the JSON files saved there can be loaded with
        /// Resources.Load under their bare names.
        /// </summary>
        private const string BUILDING_PREFABS_RESOURCE_ROOT_DIRECTORY = "Prefabs/Buildings/AssetBundles/Editor/Regular/Resources/";
        private const string DEPENDENCY_PREFABS_RESOURCE_ROOT_DIRECTORY = "Prefabs/Buildings/AssetBundles/Editor/Dependency/Resources/";
        private const string ASSET_BUNDLE_MAPPING_RECORDS_RESOURCE_NAME = "building_asset_bundle_mapping_records";
        private const string ASSET_BUNDLE_DEPENDENCY_MAPPING_RECORDS_RESOURCE_NAME = "dependency_asset_bundle_mapping_records";
        private const string ASSET_BUNDLE_MAPPING_RECORDS_JSON_FILENAME = "building_asset_bundle_mapping_records.json";
        private const string ASSET_BUNDLE_DEPENDENCY_MAPPING_RECORDS_JSON_FILENAME = "dependency_asset_bundle_mapping_records.json";

        /// <summary>
        /// Get the path to the resource folder of a regular building inside the "Prefabs/.../Resources/" directory.
        /// </summary>
        /// <param name="buildingName">The name of building folder.</param>
        /// <returns></returns>
        public static string GetAssetBundleRegularBuildingResourceDirectoryPath(string buildingName)
        {
            // Example: "Castle" gives
            // "Prefabs/Buildings/AssetBundles/Editor/Regular/Resources/Castle"; the root already
            // ends in '/', so Path.Combine adds no second separator.
            return System.IO.Path.Combine(BUILDING_PREFABS_RESOURCE_ROOT_DIRECTORY, buildingName);
        }

        /// <summary>
        /// Get the path to the resource folder of a dependency building inside the "Prefabs/.../Resources/" directory.
        /// </summary>
        /// <param name="buildingName">The name of building folder.</param>
        /// <returns></returns>
        public static string GetAssetBundleDependencyBuildingResourceDirectoryPath(string buildingName)
        {
            return System.IO.Path.Combine(DEPENDENCY_PREFABS_RESOURCE_ROOT_DIRECTORY, buildingName);
        }

        /// <summary>
        /// Get name of building resource asset which is always set to: {buildingName}/Building
        /// </summary>
        /// <param name="buildingName">The name of building folder.</param>
        /// <returns></returns>
        public static string GetAssetBundleBuildingResourceName(string buildingName)
        {
            // Example: "Castle" gives "Castle/Building" where the platform separator is '/', since
            // Path.Combine inserts the platform separator between the parts.
            return System.IO.Path.Combine(buildingName, ASSET_BUNDLE_BUILDING_PREFAB_ASSET_NAME);
        }

        /// <summary>
        /// Writes regular-building records to building_asset_bundle_mapping_records.json under the
        /// regular root; LoadRegularBuildingMappingRecordsOfGeneratedAssetBundles reads that same
        /// resource back.
        /// </summary>
        public static void SaveGeneratedRegularBuildingAssetBundlesMappingRecords(
            BaseBuildingAssetBundleMappingRecord[] mappingRecords)
        {
            SaveGeneratedMappingRecords(mappingRecords,
                BUILDING_PREFABS_RESOURCE_ROOT_DIRECTORY,
                ASSET_BUNDLE_MAPPING_RECORDS_JSON_FILENAME);
        }

        /// <summary>
        /// Dependency counterpart, writing to dependency_asset_bundle_mapping_records.json under
        /// the dependency root, read back by
        /// LoadDependencyBuildingMappingRecordsOfGeneratedAssetBundles.
        /// </summary>
        public static void SaveGeneratedDependencyBuildingAssetBundlesMappingRecords(
            BaseBuildingAssetBundleMappingRecord[] mappingRecords)
        {
            SaveGeneratedMappingRecords(mappingRecords,
                DEPENDENCY_PREFABS_RESOURCE_ROOT_DIRECTORY,
                ASSET_BUNDLE_DEPENDENCY_MAPPING_RECORDS_JSON_FILENAME);
        }

        /// <summary>
        /// Save asset path to asset bundle build info.
        /// </summary>
        private static void SaveGeneratedMappingRecords(BaseBuildingAssetBundleMappingRecord[] mappingRecords, string rootDirectory, string jsonFilename)
        {
            // The array is serialised as the base record type, while the load methods deserialise
            // it as the concrete regular or dependency record array.
            string mappingRecordsJson = JsonUtil.Serialize(mappingRecords);

            string jsonRelativePath = System.IO.Path.Combine(rootDirectory, jsonFilename);
            // Example: regular records go to
            // "Assets/Prefabs/Buildings/AssetBundles/Editor/Regular/Resources/building_asset_bundle_mapping_records.json".
            string jsonFullPath = GetFullAssetPath(jsonRelativePath);

            SaveAssetBundlesJson(mappingRecordsJson, jsonFullPath);
        }

        public static RegularBuildingAssetBundleMappingRecord[] LoadRegularBuildingMappingRecordsOfGeneratedAssetBundles()
        {
            // The name carries no folder and no extension because Resources.Load searches every
            // Resources directory; null means no such text asset exists there, for instance before
            // the first save.
            TextAsset jsonFile = Resources.Load<TextAsset>(ASSET_BUNDLE_MAPPING_RECORDS_RESOURCE_NAME);
            if (jsonFile == null) {
                throw new Exception("Failed loading regular buildings asset bundle mappings. Did you generate asset bundles at least once?");
            }

            string json = jsonFile.text;
            RegularBuildingAssetBundleMappingRecord[] mappingRecords = JsonUtil.Deserialize<RegularBuildingAssetBundleMappingRecord[]>(json);
            return mappingRecords;
        }

        public static DependencyBuildingAssetBundleMappingRecord[] LoadDependencyBuildingMappingRecordsOfGeneratedAssetBundles()
        {
            TextAsset jsonFile = Resources.Load<TextAsset>(ASSET_BUNDLE_DEPENDENCY_MAPPING_RECORDS_RESOURCE_NAME);
            if (jsonFile == null) {
                throw new Exception("Failed loading dependency buildings asset bundle mappings. Did you generate asset bundles at least once?");
            }

            string json = jsonFile.text;
            DependencyBuildingAssetBundleMappingRecord[] mapping = JsonUtil.Deserialize<DependencyBuildingAssetBundleMappingRecord[]>(json);
            return mapping;
        }

        private static string GetFullAssetPath(string relativePath)
        {
            // Prefixes "Assets", turning a path below the Assets folder into one that File.Open
            // resolves against the process working directory.
            return System.IO.Path.Combine(ASSETS_PATH_PREFIX, relativePath);
        }

        /// <summary>
        /// Saves json of data to disk
        /// </summary>
        private static void SaveAssetBundlesJson(string json, string path)
        {
            Debug.Log("Saving asset mapping for development purposes at: " + path);
            // FileMode.Create replaces an existing file or creates a new one, but the parent
            // directory must already exist or File.Open throws; the text is encoded as ASCII, one
            // byte per character.
            using (FileStream fs = File.Open(path, FileMode.Create)) {
                Byte[] jsonBytes = Encoding.ASCII.GetBytes(json);
                fs.Write(jsonBytes, 0, jsonBytes.Length);
            }
        }
    }
}

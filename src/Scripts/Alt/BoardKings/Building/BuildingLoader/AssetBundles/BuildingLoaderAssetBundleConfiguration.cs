/*
 * Settings for loading buildings from asset bundles, read through IConfigurable. They cover an
 * on/off switch, an editor mock switch with a min/max delay in seconds, a cached-mapping switch,
 * the base URL, separate folder names for regular and dependency buildings, and one mapping list
 * for each concrete record type.
 */
using System.Collections.Generic;
using UnityEngine;
using MideRel.Configuration.Interfaces;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class BuildingLoaderAssetBundleConfiguration : IConfigurable
    {
        public bool EnableLoadingFromAssetBundles { get; set; }
        public bool UseMockInEditor { get; set; }
        public int MinMockDelaySeconds { get; set; }
        public int MaxMockDelaySeconds { get; set; }
        public bool UseCachedMappingJson { get; set; }
        
        public string AssetBundleBaseUrl { get; set; }
        public string RegularBuildingsFolderName { get; set; }
        public string DependencyBuildingsFolderName { get; set; }
        
        public List<RegularBuildingAssetBundleMappingRecord> RegularBuildingAssetBundleMappings { get; set; }
        public List<DependencyBuildingAssetBundleMappingRecord> DependencyBuildingAssetBundleMappings { get; set; }

    }
}

/*
 * Asset-bundle building loader limited to dependency buildings. It supplies its own identifier
 * template and returns Never for any building type that BuildingUtils.IsDependency rejects. Every
 * other step is left to AssetBundleBaseBuildingLoader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MideRel.Configuration;
using MideRel.DownloadableContent.Interfaces;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class AssetBundleDependencyBuildingLoader : AssetBundleBaseBuildingLoader
    {
        /// <summary>
        /// Three placeholders joined by hyphens, exposed through BuildingAssetIdentifierTemplate;
        /// the text is identical to the regular loader's template.
        /// </summary>
        private const string DEPENDENCY_BUILDING_ASSET_IDENTIFIER_TEMPLATE = "{0}-{1}-{2}";
        
        public AssetBundleDependencyBuildingLoader(IDlcManager dlcManager, string baseUrl, string assetBundleFolderName, List<BaseBuildingAssetBundleMappingRecord> availableBundleRecords, MideRel.Logs.IJellyLogger logger, float downloadTimeout = 30)
            : base(dlcManager, baseUrl, assetBundleFolderName, availableBundleRecords, logger, downloadTimeout)
        {
            
        }

        protected override string BuildingAssetIdentifierTemplate
        {
            get { return DEPENDENCY_BUILDING_ASSET_IDENTIFIER_TEMPLATE; }
        }

        
        public override BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData)
        {
            // Non-dependency types get Never before the base lookup runs, so those buildings are
            // not served by this loader.
            if (!BuildingUtils.IsDependency(buildingData.Type))
            {
                return BuildingAvailabilityType.Never;
            }
            return base.GetBuildingAvailability(worldId, buildingData);
        }
    }
}

/*
 * Asset-bundle building loader limited to houses. It supplies its own identifier template and
 * returns Never for any building type that BuildingUtils.IsHouse rejects, leaving the rest to
 * AssetBundleBaseBuildingLoader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MideRel.Configuration;
using MideRel.DownloadableContent.Interfaces;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class AssetBundleRegularBuildingLoader : AssetBundleBaseBuildingLoader
    {
        /// <summary>
        /// Three placeholders joined by hyphens, exposed through BuildingAssetIdentifierTemplate;
        /// the same text as the dependency loader's template.
        /// </summary>
        private const string REGULAR_BUILDING_ASSET_IDENTIFIER_TEMPLATE = "{0}-{1}-{2}";

        public AssetBundleRegularBuildingLoader(IDlcManager dlcManager, string baseUrl, string assetBundleFolderName, List<BaseBuildingAssetBundleMappingRecord> availableBundleRecords, MideRel.Logs.IJellyLogger logger, float downloadTimeout = 30)
            : base(dlcManager, baseUrl, assetBundleFolderName, availableBundleRecords, logger, downloadTimeout)
        {
            
        }
        
        protected override string BuildingAssetIdentifierTemplate
        {
            get { return REGULAR_BUILDING_ASSET_IDENTIFIER_TEMPLATE; }
        }

        public override BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData)
        {
            // Non-house types stop here with Never, before the base class checks its mappings.
            if (!BuildingUtils.IsHouse(buildingData.Type))
            {
                return BuildingAvailabilityType.Never;
            }
            return base.GetBuildingAvailability(worldId, buildingData);
        }
    }
}

/*
 * Serializable description of every downloadable bundle family: building mappings, layouts,
 * landmarks, themes, progression maps, platformer content and sticker data, plus one landmark
 * common version. Unity serializes the private snake_case fields by name, so renaming one loses
 * the data already stored under it. The PascalCase properties read and replace those same arrays
 * directly.
 */
using System;
using BoardKings.Building.BuildingLoader.AssetBundles;
using BoardKings.Landmarks.Data;
using BoardKings.LoginSettings;
using BoardKings.Platformer;
using BoardKings.Platformer.Progression;
using BoardKings.ProgressionMap;
using BoardKings.Themes.ContentData;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.AssetBundles
{
    [Serializable]
    public class BKAssetBundleManifest
    {
        /// <summary>
        /// Building records are split into regular and dependency mappings, each with its own
        /// record type.
        /// </summary>
        [SerializeField] private RegularBuildingRecord[]      regular_building_asset_bundles;
        [SerializeField] private DependencyBuildingRecord[]   dependency_building_asset_bundles;
        [SerializeField] private LayoutBundleData[]           layout_bundles;
        [SerializeField] private LandmarkBundleData[]         landmark_bundles;
        [SerializeField] private ThemeBundleData[]            theme_bundles;
        /// <summary>
        /// This is the only scalar in the manifest; every other field is an array of records.
        /// </summary>
        [SerializeField] private int                          landmark_common_version;
        [SerializeField] private ProgressionMapBundleData[]   map_bundles;
        [SerializeField] private PlatformerBundleData[]       platformer_bundles;
        [SerializeField] private PlatformerProgressionBundleData[] platformer_progression_bundles;
        /// <summary>
        /// Sticker book and sticker bundles use the plain BundleData record, with a string ID and a
        /// version, instead of a type-specific record.
        /// </summary>
        [SerializeField] private BundleData[]                 sticker_book_bundles;
        [SerializeField] private BundleData[]                 sticker_bundles;

        /// <summary>
        /// Each getter returns the stored array itself, so changing its elements changes the
        /// manifest, and each setter swaps in a whole new array.
        /// </summary>
        public RegularBuildingRecord[] RegularBuildingAssetBundleMappings
        {
            get { return regular_building_asset_bundles; }
            set { regular_building_asset_bundles = value; }
        }

        public DependencyBuildingRecord[] DependencyBuildingAssetBundleMappings
        {
            get { return dependency_building_asset_bundles; }
            set { dependency_building_asset_bundles = value; }
        }

        public LayoutBundleData[] LayoutBundles
        {
            get { return layout_bundles; }
            set { layout_bundles = value; }
        }

        public LandmarkBundleData[] LandmarkBundles
        {
            get { return landmark_bundles; }
            set { landmark_bundles = value; }
        }

        public ThemeBundleData[] ThemeBundles
        {
            get { return theme_bundles; }
            set { theme_bundles = value; }
        }

        public int LandmarkCommonVersion
        {
            get { return landmark_common_version; }
            set { landmark_common_version = value; }
        }

        public ProgressionMapBundleData[] MapBundles
        {
            get { return map_bundles; }
            set { map_bundles = value; }
        }

        public PlatformerBundleData[] PlatformerBundles
        {
            get { return platformer_bundles; }
            set { platformer_bundles = value; }
        }

        public PlatformerProgressionBundleData[] PlatformerProgressionBundles
        {
            get { return platformer_progression_bundles; }
            set { platformer_progression_bundles = value; }
        }

        public BundleData[] StickerBookBundles
        {
            get { return sticker_book_bundles; }
            set { sticker_book_bundles = value; }
        }

        public BundleData[] StickerBundles
        {
            get { return sticker_bundles; }
            set { sticker_bundles = value; }
        }
    }
}

/*
 * Building contracts and constants: enums for affordability, photos, state, type, rebuild quests
 * and upgrade animations. Name formats for building, dependency and special resources come with
 * patterns that parse them back. Interfaces cover building photos, building resources such as
 * rubble and for-sale signs, and per-tile building offsets.
 */
using System;
using System.Collections.Generic;
using BoardKings.Building.BuildingLoader;
using RSG;
using UnityEngine;

namespace BoardKings.Building
{
    public enum BuildingAffordableType
    {
        NotAffordable,
        AffordableWithSale,
        AffordableWithGems,
        Affordable,
    }

    public static class BuildingConsts
    {
        /// <summary>
        /// Fields are world id, building id, grid cell count and level; all but the cell count are
        /// zero-padded to two digits, so formatting 3, 7, 4, 12 gives W03_B07_T4_LV12.
        /// </summary>
        public const string BUILDING_RESOURCE_FORMAT = "W{0:00}_B{1:00}_T{2}_LV{3:00}";
        public const string DEPENDENCY_RESOURCE_FORMAT = "W{0:00}_D{1:00}_T{2}_LV{3:00}";
        public const string SPECIAL_RESOURCE_FORMAT = "W{0:00}_S{1:00}_T{2}_LV{3:00}";
        /// <summary>
        /// Anchored only at the start, so W03_B07_T4_LV12 followed by any suffix still matches, and
        /// each digit group also takes numbers longer than two digits.
        /// </summary>
        public const string BUILDING_RESOURCE_REGEXP_PATTERN = "^W(?<worldId>\\d+)_B(?<buildingId>\\d+)_T(?<gridCellCount>\\d+)_LV(?<level>\\d+)";
        public const string DEPENDENCY_RESOURCE_REGEXP_PATTERN = "^W(?<worldId>\\d+)_D(?<buildingId>\\d+)_T(?<gridCellCount>\\d+)_LV(?<level>\\d+)";
        public const string SPECIAL_RESOURCE_REGEXP_PATTERN = "^W(?<worldId>\\d+)_S(?<buildingId>\\d+)_T(?<gridCellCount>\\d+)_LV(?<level>\\d+)";
        /// <summary>
        /// These four names must stay equal to the named groups in the three patterns above, or a
        /// group lookup by name comes back unsuccessful.
        /// </summary>
        public const string BUILDING_REGEX_GROUP_NAME_WORLD_ID = "worldId";
        public const string BUILDING_REGEX_GROUP_NAME_BUILDING_ID = "buildingId";
        public const string BUILDING_REGEX_GROUP_NAME_GRID_CELL_COUNT = "gridCellCount";
        public const string BUILDING_REGEX_GROUP_NAME_LEVEL = "level";
    }

    public enum BuildingPhotoType
    {
        Dependency4Tile,
        Tall4Tile,
        Regular1Tile,
    }

    public enum BuildingStateType : byte
    {
        Regular,
        Damaged,
        Destroyed,
    }

    /// <summary>
    /// None, Path and Ground are aliases of Empty, all 8, and Speed continues from there at 9, up
    /// to Crm at 14. A switch can't list two aliases as separate cases, and ToString on 8 may print
    /// any of the four names.
    /// </summary>
    public enum BuildingType : byte
    {
        Regular,
        Card,
        Airport,
        PiggyBank,
        Police,
        Gatcha,
        TownHall,
        CarrotKing,
        Empty,
        None = Empty,
        Path = Empty,
        Ground = Empty,
        Speed,
        Mansion,
        PowerPlant,
        LuxuryHotel,
        Hotel,
        Crm,
    }

    public interface IBuildingPhotoBoothService
    {
        IPromise<Sprite> CreateAvatar(BuildingPhotoType photoType, IBuildingResourceProvider buildingResourceProvider, int worldId, BuildingData buildingData);
    }

    public interface IBuildingResourceProvider
    {
        void Initialize();
        bool TryGetNextLevelData(BuildingData buildingData, out BuildingData nextBuildingData);
        IPromise<ILoadedBuilding> GetBuilding(BuildingData buildingData);
        IPromise<ILoadedBuilding> GetLandmark(int landmarkId);
        BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData);
        void PreloadBuildings();
        IPromise WaitForBuildingImmediateAvailability(IEnumerable<BuildingData> buildingDataCollection, float timeoutDuration, int levelLookAhead = 0);
        /// <summary>
        /// Rubble and for-sale signs are handed out and returned in pairs; ReturnRubble takes the
        /// same building data as GetRubble.
        /// </summary>
        PoolableRubbleModel GetRubble(BuildingData buildingData);
        BuildingOffsetData GetForSaleSignOffset();
        void ReturnRubble(BuildingData buildingData, PoolableRubbleModel rubbleInstance);
        ForSaleSignController GetForSaleSign();
        GameObject GetTakeBackAnimation();
        void ReturnForSaleSign(ForSaleSignController instance);
    }

    public interface IBuildingTileBuildingOffsetDictionary
    {
        event Action<byte, BuildingOffsetData> BuildingOffsetUpdated;
        void UpdateBuildingOffset(byte buildingTileIndex, BuildingOffsetData buildingOffsetData);
        void ClearBuildingOffset(byte buildingTileIndex);
        BuildingOffsetData GetCurrentBuildingTileBuildingOffsetData(byte buildingTileIndex);
    }

    public enum RebuildQuestStateType
    {
        Initial,
        InProgress,
        ReadyToRebuild,
    }

    public enum UpgradeAnimationType
    {
        Creation,
        Upgrade,
        DependencyUpgrade,
        AllLevel1Buildings,
    }
}

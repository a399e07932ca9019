/*
 * Contracts for building models: a loader reports availability per world and building data and
 * preloads or loads them as promises of ILoadedBuilding, which is a GameObject with offset data
 * and a CleanUp. A crane loader picks cranes by level, and a formatter parses and builds prefab
 * file names.
 */
using RSG;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader
{
    /// <summary>
    /// Available and Now alias Immediately at 0, then Later is 1 and Never 2.
    /// </summary>
    public enum BuildingAvailabilityType
    {
        Immediately,
        Later,
        Never,
        Available = Immediately,
        Now = Immediately,
    }

    public interface IBuildingLoader
    {
        void PreloadAll();
        BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData);
        IPromise PreloadBuilding(int worldId, BuildingData buildingData);
        IPromise<ILoadedBuilding> LoadBuilding(int worldId, BuildingData buildingData);
    }

    public interface ICraneLoader
    {
        void SetCranes(BuildingCrane[] cranes);
        ILoadedBuilding GetCrane(int forLevel);
    }

    public interface ILoadedBuilding
    {
        GameObject GameObject { get; }
        BuildingOffsetData BuildingOffsetData { get; }
        void CleanUp();
    }
}

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public enum AssetBundleType
    {
        RegularBuildings,
        DependencyBuildings,
    }
}

namespace BoardKings.Building.NamingFormat
{
    public interface IBuildingNameFormatter
    {
        bool CanParse(string filename);
        bool TryParseBuildingPrefabData(string filename, out BuildingPrefabData buildingPrefabData);
        string GetName(BuildingPrefabData buildingPrefabData);
    }
}

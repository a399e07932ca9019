/*
 * Contract for board state. Own-prefixed members sit beside unprefixed ones of the same name,
 * Initialize loads a BoardData, and setters let callers swap skin, layout definition, capacities
 * and owner. Path tiles and attachment lookups take byte tile indices, so each index lies between
 * 0 and 255, while building ids are int in some methods and byte in others.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.GameCamera.Data;
using BoardKings.Layouts.Definitions;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Utils;
using UnityEngine;
using strange.extensions.signal.impl;

namespace BoardKings.Board
{
    public interface IBoardModel
    {
        bool IsInitialized { get; }
        BoardData BoardData { get; }
        IList<BuildingTileData> BuildingTiles { get; }
        List<BuildingData> UniqueBuildingsData { get; }
        IList<PathTileViewData> PathTiles { get; }
        int PathTileCount { get; }
        bool IsOwnBoard { get; }
        int OwnProgressionLevel { get; }
        int ProgressionLevel { get; }
        bool SetProgressionLevel(int level);
        int OwnBoardLevel { get; }
        string OwnLayoutId { get; }
        string LayoutId { get; }
        int OwnOccupiedCount { get; }
        int OwnBoardPoliceLevel { get; }
        int OwnBoardTileCount { get; }
        int BoardLevel { get; }
        string PublicBoardId { get; }
        MinglePlayer BoardOwner { get; set; }
        Bounds CurrentBoardModelBounds { get; set; }
        Vector3 BoardWorldPosition { get; set; }
        IList<RemotePathTileData> CurrenMingleTileTypeDistribution { get; set; }
        int Skin { get; set; }
        DefinitionLayout DefinitionLayout { get; set; }
        int CopCapacity { get; set; }
        int TownhallGemCapacity { get; set; }
        /// <summary>
        /// Exposed as IEnumerable, so callers can iterate it but not index it or add to it.
        /// </summary>
        IEnumerable<BuildingTileData> OccupiedBuildingTiles { get; }

        void SetSkin(int skin);
        void Initialize(BoardData boardData);
        void SetPathTile(byte tileIndex, PathTileViewData pathTile);
        PathTileViewData GetPathTile(byte tileIndex);
        /// <summary>
        /// Buildings arrive with a byte-to-byte attachment map, the same byte types that
        /// GetAttachedBuilding and GetAttachedBuildingId take and return.
        /// </summary>
        void SetBuildingTiles(IList<BuildingTileData> buildings, IDictionary<byte, byte> attachmentMap);
        BuildingData GetBuildingById(int buildingId);
        BuildingTileData GetAttachedBuilding(byte tileIndex);
        BuildingTileData GetFirstBuilding(BuildingType building);
        byte GetAttachedBuildingId(byte tileIndex);
        byte NextPathTileIndex(byte tileIndex);
        PathTileViewData NextPathTile(byte tileIndex);
        BuildingTileData FindFirstBuildingByType(BuildingType buildingToFind);
        BuildingTileData GetFirstBuildingByType(BuildingType buildingToFind);
        BuildingTileData GetBuildingTileByBuildingId(int buildingIndex);
        /// <summary>
        /// A nullable byte, so a landmark id with no building can come back as null rather than as
        /// a sentinel number.
        /// </summary>
        byte? GetLandmarkBuildingId(int landmarkId);
        int GetTileIndexByBuildingId(int buildingIndex);
        PathTileViewData GetPathTileByBuildingId(byte buildingIndex);
        /// <summary>
        /// Returns an array, beside the single-tile getter above, so one building id may match
        /// several path tiles.
        /// </summary>
        PathTileViewData[] GetAllPathTilesByBuildingId(byte buildingIndex);
        int GetMaxPoliceCarLimit();
        MoveCameraData GetTownHallCameraZoomData();
        void SetTargetBuildingLevel(int targetLevel);
        int GetHouseOrderPosition(int buildingIndex);
        void ApplyOwnedBoard(BoardData ownedBoard);
        void UpdateOccupiedCount(BoardData ownedBoard);
    }
}

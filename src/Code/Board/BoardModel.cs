/*
 * Holds the board currently on screen (own or visited), a separate reference to the player's own
 * board, and view data that the board builder fills in. Initialize replaces the current board and
 * resets the path tile array, the building tiles and the tile-to-building map. When BoardOwner is
 * null, it also records the board as owned, which clears the server progression override, recounts
 * occupied buildings and dispatches OwnBoardDataInitializedSignal. SetPathTile and
 * SetBuildingTiles then fill in the view data. Own-board getters read _ownedBoard and the others
 * read BoardData, so BoardOwner must be set before Initialize.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.GameCamera.Data;
using BoardKings.Layouts.Definitions;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Board
{
    // The board on screen (the player's own or a visited one) and the player's own board.
    public class BoardModel : IBoardModel
    {
        /// <summary>
        /// Six units up and eight back along -z. For example, a town hall at (10,0,5) puts the
        /// camera at (10,6,-3), looking at (10,0,5).
        /// </summary>
        private static readonly Vector3 TOWN_HALL_ZOOM_OFFSET = new Vector3(0f, 6f, -8f);

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public OwnBoardDataInitializedSignal OwnBoardDataInitializedSignal { get; private set; }

        /// <summary>
        /// Kept while other boards are visited, so own-board getters keep answering.
        /// </summary>
        private BoardData _ownedBoard;
        /// <summary>
        /// Null means the own level is computed from the owned board's buildings.
        /// </summary>
        private int? _ownProgressionLevel;
        /// <summary>
        /// Empty until Initialize, so PathTileCount starts at 0.
        /// </summary>
        private PathTileViewData[] _pathTiles = new PathTileViewData[0];
        private IList<BuildingTileData> _buildingTiles = new List<BuildingTileData>();
        /// <summary>
        /// Tile index to building index; an entry here overrides the tile's own
        /// LinkedBuildingIndex.
        /// </summary>
        private IDictionary<byte, byte> _attachmentMap = new Dictionary<byte, byte>();

        public bool IsInitialized { get; private set; }
        public BoardData BoardData { get; private set; }
        public IList<BuildingTileData> BuildingTiles { get { return _buildingTiles; } }
        public IList<PathTileViewData> PathTiles { get { return _pathTiles; } }
        public int PathTileCount { get { return _pathTiles.Length; } }
        public MinglePlayer BoardOwner { get; set; }
        /// <summary>
        /// Ownership is decided only by BoardOwner being null.
        /// </summary>
        public bool IsOwnBoard { get { return BoardOwner == null; } }
        public Bounds CurrentBoardModelBounds { get; set; }
        public Vector3 BoardWorldPosition { get; set; }
        public IList<RemotePathTileData> CurrenMingleTileTypeDistribution { get; set; }
        public int OwnOccupiedCount { get; private set; }
        public DefinitionLayout DefinitionLayout { get; set; }
        public int CopCapacity { get; set; }
        public int TownhallGemCapacity { get; set; }
        // the level that the buildings rise to in the town hall's current level (a level-up's answer sets it)
        public int TargetBuildingLevel { get; private set; }

        // a board without a layout name is the square board of its tile count
        public string LayoutId { get { return GetLayoutId(BoardData); } }
        public string OwnLayoutId { get { return GetLayoutId(_ownedBoard); } }

        public IEnumerable<BuildingTileData> OccupiedBuildingTiles
        {
            // Lazy: the filter runs again on each enumeration, over whatever list is stored at
            // that time.
            get { return _buildingTiles.Where(tile => tile.BuildingData != null && tile.BuildingData.OccupiedBy != null); }
        }

        public List<BuildingData> UniqueBuildingsData
        {
            get
            {
                // Keeps the first building of each identifier in board order, in a new list on
                // each call; with no board the list is empty.
                return BoardData == null ? new List<BuildingData>()
                    : BoardData.Buildings.GroupBy(BuildingUtils.GetBuildingIdentifierFromBuildingData).Select(group => group.First()).ToList();
            }
        }

        /// <summary>
        /// The server override counts only while the own board is on screen. A visited board's
        /// level is always computed from its buildings, and with no board it is 0.
        /// </summary>
        public int ProgressionLevel { get { return IsOwnBoard && _ownProgressionLevel.HasValue ? _ownProgressionLevel.Value : BoardData == null ? 0 : BuildingUtils.GetProgressionLevel(BoardData); } }
        /// <summary>
        /// Reads the own board even while another board is on screen.
        /// </summary>
        public int OwnProgressionLevel { get { return _ownProgressionLevel ?? (_ownedBoard == null ? 0 : BuildingUtils.GetProgressionLevel(_ownedBoard)); } }

        // the server's progression level of the own board (a layout transition's answer), kept until the own board is applied again; true when it rose
        public bool SetProgressionLevel(int level)
        {
            // The comparison uses the level before this call: the override if one is set,
            // otherwise the computed one. With 4 stored, 5 returns true and 4 returns false.
            bool increased = level > OwnProgressionLevel;
            _ownProgressionLevel = level;
            return increased;
        }
        public int BoardLevel { get { return BoardData == null ? 0 : BoardData.Level; } }
        public int OwnBoardLevel { get { return _ownedBoard == null ? 0 : _ownedBoard.Level; } }
        public int OwnBoardTileCount { get { return _ownedBoard == null ? 0 : _ownedBoard.Tiles.Count; } }
        public string PublicBoardId { get { return BoardData == null ? null : BoardData.PublicBoardId; } }
        /// <summary>
        /// The setter goes through SetSkin, which needs BoardData to be set.
        /// </summary>
        public int Skin { get { return BoardData == null ? 0 : BoardData.Skin; } set { SetSkin(value); } }

        public int OwnBoardPoliceLevel
        {
            get
            {
                // Takes the first police building; with no own board or no police building the
                // level is 0.
                BuildingData police = _ownedBoard == null ? null : _ownedBoard.Buildings.FirstOrDefault(building => building.Type == BuildingType.Police);
                return police == null ? 0 : police.Level;
            }
        }

        public void SetSkin(int skin)
        {
            BoardData.Skin = skin;
            // Keeps the owned board's skin in step when the own board is on screen.
            if (IsOwnBoard && _ownedBoard != null)
            {
                _ownedBoard.Skin = skin;
            }
        }

        public void Initialize(BoardData boardData)
        {
            BoardData = boardData;
            // Sized to the tile count; entries stay null until SetPathTile fills them.
            _pathTiles = new PathTileViewData[boardData.Tiles.Count];
            _buildingTiles = new List<BuildingTileData>();
            _attachmentMap = new Dictionary<byte, byte>();
            if (IsOwnBoard)
            {
                // ApplyOwnedBoard dispatches its signal here, so its listeners run while
                // IsInitialized is still false on a first initialization.
                ApplyOwnedBoard(boardData);
            }

            IsInitialized = true;
        }

        public void SetPathTile(byte tileIndex, PathTileViewData pathTile)
        {
            // An index at or past the tile count throws IndexOutOfRangeException.
            _pathTiles[tileIndex] = pathTile;
        }

        public PathTileViewData GetPathTile(byte tileIndex)
        {
            return _pathTiles[tileIndex];
        }

        public void SetBuildingTiles(IList<BuildingTileData> buildings, IDictionary<byte, byte> attachmentMap)
        {
            // Stores the given list and map themselves, not copies.
            _buildingTiles = buildings;
            _attachmentMap = attachmentMap;
        }

        public BuildingData GetBuildingById(int buildingId)
        {
            // An index out of range, or no board, gives null instead of throwing.
            return BoardData != null && buildingId >= 0 && buildingId < BoardData.Buildings.Count ? BoardData.Buildings[buildingId] : null;
        }

        public BuildingTileData GetAttachedBuilding(byte tileIndex)
        {
            // The building id is used as a list position, so this relies on the building tiles
            // being stored in building-index order.
            return _buildingTiles[GetAttachedBuildingId(tileIndex)];
        }

        public byte GetAttachedBuildingId(byte tileIndex)
        {
            byte buildingIndex;
            // For example, a map holding 3→7 sends tile 3 to building 7, while tile 4 (not in the
            // map) reads BoardData.Tiles[4].LinkedBuildingIndex.
            return _attachmentMap.TryGetValue(tileIndex, out buildingIndex) ? buildingIndex : BoardData.Tiles[tileIndex].LinkedBuildingIndex;
        }

        public BuildingTileData GetFirstBuilding(BuildingType building)
        {
            return FindFirstBuildingByType(building);
        }

        public BuildingTileData FindFirstBuildingByType(BuildingType buildingToFind)
        {
            // Returns the first match in the building tiles' order, or null when there is none;
            // GetFirstBuilding and GetFirstBuildingByType both end here.
            return _buildingTiles.FirstOrDefault(tile => tile.BuildingData != null && tile.BuildingData.Type == buildingToFind);
        }

        public BuildingTileData GetFirstBuildingByType(BuildingType buildingToFind)
        {
            return FindFirstBuildingByType(buildingToFind);
        }

        public BuildingTileData GetBuildingTileByBuildingId(int buildingIndex)
        {
            return _buildingTiles.FirstOrDefault(tile => tile.BuildingIndex == buildingIndex);
        }

        // the index of the building on which the landmark stands, if it is placed
        public byte? GetLandmarkBuildingId(int landmarkId)
        {
            // Null when no building tile carries this landmark id.
            BuildingTileData tile = _buildingTiles == null ? null : _buildingTiles.FirstOrDefault(t => t.BuildingData != null && t.BuildingData.LandmarkId == landmarkId);
            return tile == null ? (byte?)null : tile.BuildingIndex;
        }

        public int GetTileIndexByBuildingId(int buildingIndex)
        {
            PathTileViewData pathTile = GetPathTileByBuildingId((byte)buildingIndex);
            // -1 when no set path tile links to that building.
            return pathTile == null ? -1 : pathTile.PathTileIndex;
        }

        private static string GetLayoutId(BoardData board)
        {
            // For example, a board with no LayoutId and 24 tiles gives "24TilesSquare"; no board
            // gives null.
            return board == null ? null : board.LayoutId ?? board.Tiles.Count + "TilesSquare";
        }

        public byte NextPathTileIndex(byte tileIndex)
        {
            // Wraps round the loop: with 20 tiles, 19 goes to 0. With no tiles the modulo by zero
            // throws DivideByZeroException.
            return (byte)((tileIndex + 1) % PathTileCount);
        }

        public PathTileViewData NextPathTile(byte tileIndex)
        {
            return GetPathTile(NextPathTileIndex(tileIndex));
        }

        public PathTileViewData GetPathTileByBuildingId(byte buildingIndex)
        {
            return GetAllPathTilesByBuildingId(buildingIndex).FirstOrDefault();
        }

        public PathTileViewData[] GetAllPathTilesByBuildingId(byte buildingIndex)
        {
            // Scans path tiles in index order, skipping unset entries, and resolves each through
            // the attachment map and its fallback.
            return _pathTiles.Where((tile, index) => tile != null && GetAttachedBuildingId((byte)index) == buildingIndex).ToArray();
        }

        public int GetMaxPoliceCarLimit()
        {
            // Always uses the own board's police level, even while visiting.
            return LoginSettingsModel.GetPoliceCarLimitForPoliceStationLevel(OwnBoardPoliceLevel);
        }

        public void SetTargetBuildingLevel(int targetLevel)
        {
            TargetBuildingLevel = targetLevel;
        }

        // the camera's zoom on the town hall (the level-up): in front of it and above, looking at its middle
        public MoveCameraData GetTownHallCameraZoomData()
        {
            // Throws NullReferenceException when the building tiles hold no town hall.
            Vector3 townHall = GetFirstBuilding(BuildingType.TownHall).Position;
            return new MoveCameraData { WorldPosition = townHall + TOWN_HALL_ZOOM_OFFSET, LookAt = townHall };
        }

        public int GetHouseOrderPosition(int buildingIndex)
        {
            return BuildingUtils.GetHouseOrderPosition(BoardData, buildingIndex);
        }

        public void ApplyOwnedBoard(BoardData ownedBoard)
        {
            _ownedBoard = ownedBoard;
            _ownProgressionLevel = null;
            // The count is updated before the signal, so listeners read the fresh
            // OwnOccupiedCount.
            UpdateOccupiedCount(ownedBoard);
            OwnBoardDataInitializedSignal.Dispatch();
        }

        public void UpdateOccupiedCount(BoardData ownedBoard)
        {
            // Recounts only for the same object as the owned board; any other board passed in is
            // ignored.
            if (ownedBoard == _ownedBoard)
            {
                OwnOccupiedCount = ownedBoard.Buildings.Count(building => building.OccupiedBy != null);
            }
        }
    }
}

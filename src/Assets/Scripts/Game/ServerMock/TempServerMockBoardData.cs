using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BoardKings.Building;
using BoardKings.LoginSettings;
using BoardKings.Path.Data;

namespace BoardKings.Board.Data
{
    // The mock server's boards: a loop of tiles in four sides, each side starting at a corner that holds a
    // dependency; expansions add one house at the end of every side, so buildings keep their indices.
    // The tile counts are the first commit's boards (16 tiles, 20, and 24 at town hall level 3, in TutorialConsts and
    // BKMockRemoteEventService), and a randomized house is built as BKMockRemoteEventService builds one. No layout
    // is in the first commit: the buildings' places are the plainest that keep TutorialConsts' indices (a house at 15),
    // and new houses take the first skin.
    public static class TempServerMockBoardData
    {
        private const int BASE_TILE_COUNT = 16;
        private const int SIDES = 4;
        private const byte RANDOM_BUILDING_SKIN_VARIATION = 1;
        private static readonly int[] TileCountByTownHallLevel = { 16, 16, 20, 24 };

        // the buildings of the base board, in the order of their tiles
        private static readonly BuildingType[] BaseBuildings =
        {
            BuildingType.TownHall, BuildingType.Regular, BuildingType.Card, BuildingType.Regular,
            BuildingType.Police, BuildingType.Regular, BuildingType.Regular, BuildingType.Gatcha,
            BuildingType.PiggyBank, BuildingType.Regular, BuildingType.Regular, BuildingType.CarrotKing,
            BuildingType.Airport, BuildingType.Regular, BuildingType.Regular, BuildingType.Regular,
        };

        public static readonly BoardExpansion[] BoardExpansions = CreateBoardExpansions();

        public static BoardData GenerateBoardData(int tileCount = BASE_TILE_COUNT)
        {
            var boardData = new BoardData { Level = GetBoardLevel(tileCount) };
            byte[] tileToBuilding = GetTileToBuildingMap(tileCount);
            int buildingCount = tileToBuilding.Max() + 1;
            for (int i = 0; i < buildingCount; i++)
            {
                boardData.Buildings.Add(CreateBuilding(GetBuildingType(i)));
            }

            foreach (byte buildingIndex in tileToBuilding)
            {
                boardData.Tiles.Add(new PathTileData { LinkedBuildingIndex = buildingIndex });
            }

            return boardData;
        }

        // type: a layout name such as "30TilesHeart", which starts with its tile count
        public static BoardData GetBoardData(string type)
        {
            Match match = Regex.Match(type ?? string.Empty, @"^\d+");
            int tileCount = match.Success ? Math.Max(int.Parse(match.Value), BASE_TILE_COUNT) : BASE_TILE_COUNT;
            BoardData boardData = GenerateBoardData(tileCount);
            boardData.LayoutId = string.IsNullOrEmpty(type) ? null : type;
            return boardData;
        }

        public static BoardData RandomizeSingleBuilding(BoardData boardData)
        {
            BoardData result = boardData.Clone();
            List<BuildingData> houses = result.Buildings.Where(building => building.Type == BuildingType.Regular).ToList();
            if (houses.Count == 0)
            {
                return result;
            }

            BuildingData house = houses[UnityEngine.Random.Range(0, houses.Count)];
            house.Level = (byte)UnityEngine.Random.Range(1, 4);
            house.SkinVariation = RANDOM_BUILDING_SKIN_VARIATION;
            house.IsDamaged = false;
            return result;
        }

        // the board grown to the tile count of its town hall's level; null when it needs no more tiles
        public static BoardData ExpandBoard(BoardData boardData)
        {
            BuildingData townHall = boardData.Buildings.FirstOrDefault(building => building.Type == BuildingType.TownHall);
            int townHallLevel = townHall == null ? 0 : townHall.Level;
            int tileCount = BoardExpansions[Math.Min(townHallLevel, BoardExpansions.Length - 1)].NumberOfTiles;
            if (tileCount <= boardData.Tiles.Count)
            {
                return null;
            }

            BoardData result = boardData.Clone();
            result.Level = GetBoardLevel(tileCount);
            var copBuildings = new HashSet<byte>(boardData.Tiles.Where(tile => tile.HasCop).Select(tile => tile.LinkedBuildingIndex));
            byte[] tileToBuilding = GetTileToBuildingMap(tileCount);
            for (int i = result.Buildings.Count; i <= tileToBuilding.Max(); i++)
            {
                result.Buildings.Add(CreateBuilding(GetBuildingType(i)));
            }

            result.Tiles = tileToBuilding
                .Select(buildingIndex => new PathTileData { LinkedBuildingIndex = buildingIndex, HasCop = copBuildings.Contains(buildingIndex) })
                .ToList();
            return result;
        }

        private static BoardExpansion[] CreateBoardExpansions()
        {
            var expansions = new BoardExpansion[TileCountByTownHallLevel.Length];
            int buildingCount = 0;
            for (int level = 0; level < expansions.Length; level++)
            {
                byte[] tileToBuilding = GetTileToBuildingMap(TileCountByTownHallLevel[level]);
                int newBuildingCount = tileToBuilding.Max() + 1;
                expansions[level] = new BoardExpansion
                {
                    NumberOfTiles = (byte)TileCountByTownHallLevel[level],
                    TileToBuildingMap = tileToBuilding,
                    AddedBuildings = Enumerable.Range(buildingCount, Math.Max(newBuildingCount - buildingCount, 0)).Select(GetBuildingType).ToArray()
                };
                buildingCount = Math.Max(buildingCount, newBuildingCount);
            }

            return expansions;
        }

        // tile i of side k: the base board's tiles of that side first, then the houses the expansions added
        private static byte[] GetTileToBuildingMap(int tileCount)
        {
            int[] sideStarts = Enumerable.Range(0, SIDES + 1).Select(side => side * tileCount / SIDES).ToArray();
            int baseSideLength = BASE_TILE_COUNT / SIDES;
            var map = new byte[tileCount];
            int nextBuilding = BASE_TILE_COUNT;
            for (int round = 0; ; round++)
            {
                bool placed = false;
                for (int side = 0; side < SIDES; side++)
                {
                    int offset = baseSideLength + round;
                    if (sideStarts[side] + offset < sideStarts[side + 1])
                    {
                        map[sideStarts[side] + offset] = (byte)nextBuilding++;
                        placed = true;
                    }
                }

                if (!placed)
                {
                    break;
                }
            }

            for (int side = 0; side < SIDES; side++)
            {
                for (int offset = 0; offset < baseSideLength && sideStarts[side] + offset < sideStarts[side + 1]; offset++)
                {
                    map[sideStarts[side] + offset] = (byte)(side * baseSideLength + offset);
                }
            }

            return map;
        }

        private static byte GetBoardLevel(int tileCount)
        {
            return (byte)Math.Max((tileCount - BASE_TILE_COUNT) / SIDES, 0);
        }

        private static BuildingType GetBuildingType(int buildingIndex)
        {
            return buildingIndex < BaseBuildings.Length ? BaseBuildings[buildingIndex] : BuildingType.Regular;
        }

        private static BuildingData CreateBuilding(BuildingType type)
        {
            return new BuildingData
            {
                Type = type
            };
        }
    }
}

/*
 * Static helpers for buildings: type classification, level-based state checks, identifier strings,
 * the progression level, renderer bounds and a house's order along the board path.
 */
using System.Linq;
using BoardKings.Board.Data;
using UnityEngine;

namespace BoardKings.Building
{
    public static class BuildingUtils
    {
        public const int DEFAULT_WORLD_ID = 1;

        private const string BUILDING_DATA_IDENTIFIER = "{0}:{1}:{2}:{3}";
        private const string NON_REGULAR_BUILDING_DATA_IDENTIFIER = "{0}:{1}:{2}";

        /// <summary>
        /// Dependency and special buildings omit the skin variation; a regular building at level 3
        /// with variation 2 gives "1:3:2:Regular", and a level-2 police building gives
        /// "1:2:Police".
        /// </summary>
        public static string GetBuildingIdentifierFromBuildingData(BuildingData buildingData)
        {
            string result;
            if (buildingData.Type.IsDependency() || buildingData.Type.IsSpecial())
            {
                result = string.Format(NON_REGULAR_BUILDING_DATA_IDENTIFIER, DEFAULT_WORLD_ID, buildingData.Level,
                    buildingData.Type);
            }
            else
            {
                result = string.Format(BUILDING_DATA_IDENTIFIER, DEFAULT_WORLD_ID, buildingData.Level,
                    buildingData.SkinVariation, buildingData.Type);
            }

            return result;
        }

        public static bool IsHouse(this BuildingType buildingType)
        {
            return buildingType == BuildingType.Regular;
        }

        public static bool IsDependency(this BuildingType buildingType)
        {
            return buildingType == BuildingType.Airport ||
                   buildingType == BuildingType.Police ||
                   buildingType == BuildingType.TownHall ||
                   buildingType == BuildingType.PiggyBank;
        }

        public static bool IsSpecial(this BuildingType buildingType)
        {
            return buildingType == BuildingType.Gatcha ||
                   buildingType == BuildingType.CarrotKing ||
                   buildingType == BuildingType.Card;
        }

        /// <summary>
        /// True for special or dependency types, and also for any unbuilt building that is not
        /// regular.
        /// </summary>
        public static bool IsSpecialProgressionBuilding(this BuildingData buildingData)
        {
            var unbuiltNonRegularBuildings = IsUnbuiltNonRegularBuildings(buildingData);
            return buildingData.Type.IsSpecial() || buildingData.Type.IsDependency() || unbuiltNonRegularBuildings;
        }

        /// <summary>
        /// Corner tiles are exactly the dependency types.
        /// </summary>
        public static bool IsCorner(this BuildingType buildingType)
        {
            return buildingType.IsDependency();
        }

        public static bool IsUnbuiltNonRegularBuildings(this BuildingData buildingData)
        {
            return buildingData.Type != BuildingType.Regular && buildingData.Level == 0;
        }

        public static bool IsBuiltTownHall(this BuildingData buildingData)
        {
            return buildingData.Type == BuildingType.TownHall && buildingData.Level > 0;
        }

        public static int GetProgressionLevel(BoardData boardData)
        {
            // Adds each dependency's level minus one, adds 1 and clamps at 0; levels 2 and 3 give
            // 4, while four unbuilt dependencies give -3, which clamps to 0.
            return Mathf.Max(boardData.Buildings.Where(bd => bd.Type.IsDependency()).Sum(bd => bd.Level - 1) + 1, 0);
        }

        // unbuilt ground, where a for-sale sign stands while a regular quest offers it
        public static bool IsEmptyGround(BuildingData buildingData)
        {
            return buildingData.Level == 0;
        }

        public static bool IsDamaged(BuildingData buildingData)
        {
            // Damaged and destroyed share the IsDamaged flag and are told apart by level: a level
            // above 0 means damaged, and level 0 means destroyed.
            return buildingData.IsDamaged && buildingData.Level > 0;
        }

        public static bool IsDestroyed(BuildingData buildingData)
        {
            return buildingData.IsDamaged && buildingData.Level == 0;
        }

        /// <summary>
        /// The world bounds around all the renderers of the building model.
        /// </summary>
        public static Bounds GetBuildingBounds(Transform buildingRoot)
        {
            // With no renderers, the result is zero-sized bounds at the root's position.
            Renderer[] renderers = buildingRoot.GetComponentsInChildren<Renderer>();
            if (renderers.Length == 0)
            {
                return new Bounds(buildingRoot.position, Vector3.zero);
            }

            Vector3 min = renderers[0].bounds.min;
            Vector3 max = renderers[0].bounds.max;
            // The first renderer seeds min and max, then every renderer widens them.
            foreach (Renderer renderer in renderers)
            {
                min = Vector3.Min(min, renderer.bounds.min);
                max = Vector3.Max(max, renderer.bounds.max);
            }

            Bounds bounds = new Bounds();
            bounds.SetMinMax(min, max);
            return bounds;
        }

        /// <summary>
        /// Houses are ordered by the first path tile linked to them. Returns -1 if the building at
        /// that index does not match any entry in the ordered house list.
        /// </summary>
        public static int GetHouseOrderPosition(BoardData boardData, int buildingIndex)
        {
            var specificBuildingData = boardData.Buildings[buildingIndex];
            var housesOrdered = boardData.Buildings
                .Where(b => b.Type.IsHouse()).OrderBy(b => GetPathTileIndexByBuildingId(boardData, b)).ToList();
            var orderPosition = housesOrdered.IndexOf(specificBuildingData);

            return orderPosition;
        }

        private static int GetPathTileIndexByBuildingId(BoardData boardData, BuildingData buildingData)
        {
            var buildingIndex = boardData.Buildings.IndexOf(buildingData);

            for (var i = 0; i < boardData.Tiles.Count; i++)
            {
                if (boardData.Tiles[i].LinkedBuildingIndex == buildingIndex)
                {
                    return i;
                }
            }

            // A building that no tile links to sorts as if it sat on tile 0.
            return 0;
        }
    }
}

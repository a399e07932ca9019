/*
 * Pairs a building upgrade with its tile and works out where the quest marker sits on the board.
 */
using BoardKings.Building;
using BoardKings.Core;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Quests
{
    public class BuildingQuestData
    {
        public BuildingUpgradeData UpgradeData;
        public BuildingTileData BuildingTileData;

        public Vector3 MarkerPosition
        {
            get
            {
                return BuildingTileData.MarkerPosition + GetDependencyOffset();
            }
        }

        /// <summary>
        /// Non-dependency buildings use the tile marker as is; dependency types are shifted along
        /// the direction perpendicular to the tile's facing.
        /// </summary>
        private Vector3 GetDependencyOffset()
        {
            if (!BuildingUtils.IsDependency(BuildingTileData.BuildingData.Type))
            {
                return Vector3.zero;
            }

            return BuildingTileData.FacingDirection.GetPerpendicularDirection();
        }
    }
}

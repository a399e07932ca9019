/*
 * Keeps the building offset for each building tile index and raises BuildingOffsetUpdated whenever
 * an entry is set or removed. On removal the event passes null, so listeners can treat a null
 * offset as cleared.
 */
using MideRel.Extensions;
using System;
using System.Collections.Generic;

namespace BoardKings.Building
{
    public class BuildingTileBuildingOffsetDictionary : IBuildingTileBuildingOffsetDictionary
    {
        public event Action<byte, BuildingOffsetData> BuildingOffsetUpdated;

        #region Field

        private readonly Dictionary<byte, BuildingOffsetData> _buildingOffsetByBuildingTileIndex = new Dictionary<byte, BuildingOffsetData>();

        #endregion

        #region Interfaces

        /// <summary>
        /// If the index has no entry, nothing happens and no event fires.
        /// </summary>
        public void ClearBuildingOffset(byte buildingTileIndex)
        {
            if (!_buildingOffsetByBuildingTileIndex.ContainsKey(buildingTileIndex))
            {
                return;
            }

            _buildingOffsetByBuildingTileIndex.Remove(buildingTileIndex);

            BuildingOffsetData buildingOffsetData = null;
            BuildingOffsetUpdated.SafeInvoke(buildingTileIndex, buildingOffsetData);
        }

        public void UpdateBuildingOffset(byte buildingTileIndex, BuildingOffsetData buildingOffsetData)
        {
            // A null offset is handled as a removal, so the dictionary never holds null values.
            if (buildingOffsetData == null)
            {
				// We want to make sure that the decorations is updated as well to null
                ClearBuildingOffset(buildingTileIndex);
                return;
            }

            _buildingOffsetByBuildingTileIndex[buildingTileIndex] = buildingOffsetData;
            BuildingOffsetUpdated.SafeInvoke(buildingTileIndex, buildingOffsetData);
        }
        
        /// <summary>
        /// Returns null for an index with no stored offset, the same value that listeners receive
        /// when an offset is cleared.
        /// </summary>
        public BuildingOffsetData GetCurrentBuildingTileBuildingOffsetData(byte buildingTileIndex)
        {
            BuildingOffsetData buildingOffsetData;
            bool hasBuildingOffset = _buildingOffsetByBuildingTileIndex.TryGetValue(buildingTileIndex, out buildingOffsetData);

            if (!hasBuildingOffset)
            {
                return null;
            }
                
            return buildingOffsetData;
        }
        #endregion
    }
}

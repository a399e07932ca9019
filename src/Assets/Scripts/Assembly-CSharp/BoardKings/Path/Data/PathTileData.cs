/*
 * Per-tile path data: the linked building index, cop presence, risk type and an optional cop type.
 * Clone copies all four properties into a new instance, while GetDataString writes only three of
 * them.
 */
using System;
using BoardKings.Police.Signals;

namespace BoardKings.Path.Data
{
    [Serializable]
    public class PathTileData
    {
        public byte LinkedBuildingIndex { get; set; }

        public bool HasCop { get; set; }

        // how much a visitor landing on the tile risks (a black tile, the police's)
        public TileRiskType RiskType { get; set; }

        public BoardKings.Police.CopType? CopType { get; set; }

        /// <summary>
        /// Every property is a value type or a nullable enum, so the copy shares no mutable state
        /// with the original.
        /// </summary>
        public PathTileData Clone()
        {
            return new PathTileData { LinkedBuildingIndex = LinkedBuildingIndex, HasCop = HasCop, RiskType = RiskType, CopType = CopType };
        }

        /// <summary>
        /// Writes the tile index, linked building and cop flag between caret markers. For example,
        /// tile 3 linked to building 7 with a cop gives "^3,7,True^".
        /// </summary>
        public string GetDataString(int tileIndex)
        {
            return string.Format("^{0},{1},{2}^", tileIndex, LinkedBuildingIndex, HasCop);
        }
    }
}

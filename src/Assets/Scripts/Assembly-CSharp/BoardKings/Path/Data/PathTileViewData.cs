/*
 * View-side record for one path tile. It links the tile's PathTileData to its grid cell, build and
 * facing directions, mingle tile type and tile stack. Instances sort by PathTileIndex, and both
 * position properties read the grid cell's world position.
 */
using System;
using BoardKings.Board;
using BoardKings.Core;
using BoardKings.Grid;
using BoardKings.Mingleboard.Data;
using UnityEngine;

namespace BoardKings.Path.Data
{
    public class PathTileViewData : IViewTile, IComparable<PathTileViewData>
    {
        public PathTileData PathTile;
        /// <summary>
        /// Stays at -1 until the tile is given its place on the path.
        /// </summary>
        public int PathTileIndex = -1;
        public GridCellData GridCell { get; set; }
        public DirectionType BuildDirection { get; set; }
        public DirectionType FacingDirection { get; set; }
        public MingleTileType MingleTileType { get; set; }
        public ITileStack PathTileStack { get; set; }

        public PathTileViewData()
        {
            // Starts as Empty until a mingle type is assigned.
            MingleTileType = MingleTileType.Empty;
        }

        public int CompareTo(PathTileViewData other)
        {
            // Subtracting gives ascending order. For example, indices 2 and 5 give -3, so index 2
            // sorts first.
            return PathTileIndex - other.PathTileIndex;
        }

        public Vector3 Position
        {
            // Needs GridCell to be assigned, otherwise the read throws.
            get { return GridCell.WorldPosition; }
        }

        public Vector3 MarkerPosition
        {
            get { return GridCell.WorldPosition; }
        }
    }
}

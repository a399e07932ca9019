using System.Collections.Generic;
using BoardKings.Board;
using BoardKings.Core;
using BoardKings.Grid;
using BoardKings.Layouts.Definitions;
using UnityEngine;

namespace BoardKings.Building
{
    public class BuildingTileData : IViewTile
    {
        public byte BuildingIndex;
        public DirectionType FacingDirection;
        public List<GridCellData> GridCells = new List<GridCellData>();
        public BuildingData BuildingData;
        // The layout's definition of the building that stands on this tile
        public DefinitionBuilding BuildingDefinition;

        /// <summary>
        /// Average world position of the tile's grid cells
        /// </summary>
        public Vector3 MarkerPosition
        {
            get
            {
                Vector3 tilePosition = Vector3.zero;
                foreach (GridCellData cell in GridCells)
                {
                    tilePosition += cell.WorldPosition;
                }
                return tilePosition / GridCells.Count;
            }

        }

        public Vector3 Position
        {
            get { return MarkerPosition; }
        }
    }
}

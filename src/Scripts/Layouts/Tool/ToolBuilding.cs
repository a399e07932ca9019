/*
 * Represents one building in the layout tool: its id, type, level and variation settings, and the
 * tiles it covers. The part flags switch named pieces of the body model on or off, and the broken
 * and occupied states are pushed to each connected tile through ToolTiles.
 */
namespace BoardKings.Layouts.Tool
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ToolBuilding : MonoBehaviour, IGizmoActiveSelection
    {
        public int Id;
        public int LevelStart;
        public int LevelVisualTests;
        public TileType Type;
        public GameObject Body;
        public bool isBroken;
        public bool isOccupyed;
        public int VariationIndex;

        public bool part_1 = true;
        public bool part_2 = true;
        public bool part_3 = true;

        public List<ToolDefinitionTile> connectedTiles = new List<ToolDefinitionTile>();

        /// <summary>
        /// Takes id and type from the tile; if that tile already refers to a building, that
        /// building's connected list is reset to hold only this tile.
        /// </summary>
        public void Init(ToolDefinitionTile tile)
        {
            this.Id = tile.Id;
            this.Type = tile.Type;
            if (tile.Building != null)
            {
                tile.Building.connectedTiles.Clear();
                tile.Building.connectedTiles.Add(tile);
            }
            this.gameObject.name = "Building_" + this.Id;
        }

        public void OnPartActiveStatuseChanged()
        {
            // Index i pairs Piece_{i+1} with part flag i; matching is by substring over every
            // transform in the body, inactive ones included.
            string[] childrens = new[] { "Piece_1", "Piece_2", "Piece_3" };
            bool[] activeState = new[] { part_1, part_2, part_3 };

            if (this.Body != null)
            {
                var all = this.Body.GetComponentsInChildren<Transform>(true);

                for (int i = 0; i < activeState.Length; i++)
                {
                    foreach (var tran in all)
                    {
                        if (tran.name.Contains(childrens[i]))
                        {
                            tran.gameObject.SetActive(activeState[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only for exactly one connected tile; zero or several give false.
        /// </summary>
        public bool IsOneTileBuilding()
        {
            return this.connectedTiles.Count == 1;
        }

        public void ClearBody()
        {
            if (this.Body != null)
            {
                DestroyImmediate(this.Body);
            }
        }

        public void SetBrokenState(bool broken, ToolTiles tiles)
        {
            this.isBroken = broken;

            foreach (var tile in this.connectedTiles)
            {
                // Broken maps to Broken and not broken to Work for each connected tile.
                tiles.SetStateBroken(tile, isBroken ? TileBrokenStateType.Broken : TileBrokenStateType.Work);
            }
        }

        public void SetOccupyState(bool occupy, ToolTiles tiles)
        {
            this.isOccupyed = occupy;

            foreach (var tile in this.connectedTiles)
            {
                // The state is written onto the tile first, since SetStateOccupy is passed only
                // the tile.
                tile.OccupyState = (isOccupyed ? TileOccupyStateType.Occupy : TileOccupyStateType.Free);
                tiles.SetStateOccupy(tile);
            }
        }
    }
}

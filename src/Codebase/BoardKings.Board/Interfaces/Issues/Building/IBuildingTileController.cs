/*
 * Registers building tiles, holds a liberation flag and hides, shows or swaps buildings around
 * transitions; every method except HideAllTiles returns a promise.
 */
using BoardKings.Board.Data;
using BoardKings.Game.DisplayManager;
using BoardKings.Themes.Data;
using RSG;
using UnityEngine;

namespace BoardKings.Board
{
    public interface IBuildingTileController
    {
        void Reset();
        void RegisterBuilding(IBuildingTile building);
        bool IsLiberatingBuilding { get; set; }
        /// <summary>
        /// This controller addresses buildings by a byte id, while IBuildingTile.Id is an int.
        /// </summary>
        IPromise RemoveBuildingInTransition(byte buildingId);
        IPromise PlaceBuildingAfterTransition(byte buildingId);
        void HideAllTiles();
        IPromise ShowAllTiles();
    }
}

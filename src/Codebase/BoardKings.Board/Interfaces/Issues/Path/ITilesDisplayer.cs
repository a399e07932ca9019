/*
 * A displayer that toggles path-tile visuals and progression indicators; only the animated toggle
 * returns a promise.
 */
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using RSG;
using System.Collections.Generic;

namespace BoardKings.Board
{
    public interface ITilesDisplayer : IDisplayer
    {
        void ChangePathTilesVisualsVisibility(bool isVisible);
        /// <summary>
        /// tileResources is optional and is null when omitted.
        /// </summary>
        IPromise AnimatePathTilesVisualsVisibility(bool isVisible, int fromTileIndex, List<BKResource> tileResources = null);

        void ChangeProgressionIndicatorsVisibility(bool isVisible);
    }
}

/*
 * Board display controls on top of IDisplayer: path tile visuals are shown instantly or animated
 * from a tile index with optional resources. It also sets population and progression indicator
 * visibility and animates buildings landing, with an optional end callback.
 */
using System.Collections.Generic;

namespace BoardKings.Board
{
    public interface IBoardDisplayer : BoardKings.Game.DisplayManager.IDisplayer
    {
        void ChangePathTilesVisualsVisibility(bool isVisible);
        strange.extensions.promise.api.IPromise
            AnimatePathTilesVisualsVisibility(bool isVisible, int fromTileIndex,
                                              List<Economy.BKResource> tileResources = null);
        void ChangePopulationVisibility(bool isVisible);
        void ChangeProgressionIndicatiorsVisibility(bool isVisible);
        void AnimateBuildingsToLandOnTile(int tileIndex, List<Economy.BKResource> tileResources, bool animate, System.Action onEnd = null);
    }
}

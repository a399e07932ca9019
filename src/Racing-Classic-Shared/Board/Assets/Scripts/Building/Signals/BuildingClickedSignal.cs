/*
 * Signal carrying the BuildingTileData of a building that was clicked.
 */
namespace BoardKings.Building.Signals
{
    public class BuildingClickedSignal : strange.extensions.signal.impl.Signal<BuildingTileData>
    {
    }
}

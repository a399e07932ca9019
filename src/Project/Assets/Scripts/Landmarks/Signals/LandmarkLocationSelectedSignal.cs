/*
 * Signal that passes a landmark action type and the building tile chosen for it.
 */
namespace BoardKings.Landmarks.Signals
{
    using Building;
    using strange.extensions.signal.impl;
    using Data;

    public class LandmarkLocationSelectedSignal : Signal<LandmarkActionType, BuildingTileData>
    {
    }
}

/*
 * Signal that passes a flag and the building tile it concerns.
 */
namespace BoardKings.Landmarks.Signals
{
    using Building;
    using strange.extensions.signal.impl;

    public class LandmarkLocationHighlightSignal : Signal<bool, BuildingTileData>
    {
    }
}

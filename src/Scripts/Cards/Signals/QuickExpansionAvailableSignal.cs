/*
 * Signal carrying BuildingQuickExpansionData when a quick expansion becomes available.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Building.Signals
{
public class QuickExpansionAvailableSignal : Signal<BuildingQuickExpansionData>
{}

}

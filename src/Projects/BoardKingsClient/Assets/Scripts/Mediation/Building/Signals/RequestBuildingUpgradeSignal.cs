/*
 * Carries upgrade data and a bool, matching RequestBuildingUpgradeCommand's injected parameters.
 */
namespace BoardKings.Building.Signals
{
	using strange.extensions.signal.impl;

	public class RequestBuildingUpgradeSignal : Signal<BuildingUpgradeData, bool> { }
}

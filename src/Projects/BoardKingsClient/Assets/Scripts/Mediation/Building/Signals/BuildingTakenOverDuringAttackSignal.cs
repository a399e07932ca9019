/*
 * Signal carrying a byte and a bool for a takeover during an attack.
 */
namespace BoardKings.Building.Signals
{
	using strange.extensions.signal.impl;

	public class BuildingTakenOverDuringAttackSignal : Signal<byte, bool> { }
}

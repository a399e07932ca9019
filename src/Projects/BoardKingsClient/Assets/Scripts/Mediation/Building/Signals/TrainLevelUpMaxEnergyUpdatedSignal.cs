/*
 * Sent with current energy, the previous max energy and the new max energy.
 */
namespace BoardKings.Building.Signals
{
	using strange.extensions.signal.impl;

	public class TrainLevelUpMaxEnergyUpdatedSignal : Signal<int, int, int> { }
}

/*
 * Signal with a byte payload for destroying a building.
 */
namespace BoardKings.Building.Signals
{
	using strange.extensions.signal.impl;

	public class DestroyBuildingSignal : Signal<byte> { }
}

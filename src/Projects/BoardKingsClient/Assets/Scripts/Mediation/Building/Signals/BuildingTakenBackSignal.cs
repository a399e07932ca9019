/*
 * Signal carrying a byte and the BasePlayer involved in the take-back.
 */
namespace BoardKings.Building.Signals
{
	using BoardKings.Player;
	using strange.extensions.signal.impl;

	public class BuildingTakenBackSignal : Signal<byte, BasePlayer> { }
}

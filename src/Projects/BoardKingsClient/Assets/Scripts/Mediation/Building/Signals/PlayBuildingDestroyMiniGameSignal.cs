/*
 * Signal carrying a byte and a bool to play the destroy mini-game.
 */
namespace BoardKings.Building.Signals
{
	using strange.extensions.signal.impl;

	public class PlayBuildingDestroyMiniGameSignal : Signal<byte, bool> { }
}

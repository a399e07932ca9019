/*
 * Parameterless signal sent after the upgrade command updates building data.
 */
namespace BoardKings.Building.Signals
{
	using strange.extensions.signal.impl;

	public class BuildingDataChangedSignal : Signal { }
}

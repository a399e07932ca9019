/*
 * Signal that hands a LandmarkBarTriggerData payload to its listeners.
 */
namespace BoardKings.Landmarks.Signals
{
	using strange.extensions.signal.impl;
	using Data;

	public class OpenLandmarkBarSignal : Signal<LandmarkBarTriggerData>
	{
	}
}

/*
 * Signal dispatched by LandmarkService after a place (Build) or remove (Revert), naming the
 * building index and the landmark id.
 */
namespace BoardKings.Landmarks.Signals
{
	using strange.extensions.signal.impl;
	using Data;

	public class LandmarkActionPerformedSignal : Signal<LandmarkActionPerformedSignalContext>
	{
	}

	public class LandmarkActionPerformedSignalContext
	{
		public int BuildingId;
		public LandmarkActionType ActionType;
		public int LandmarkId;
	}
}

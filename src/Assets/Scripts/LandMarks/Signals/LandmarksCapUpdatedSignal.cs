/*
 * Signal carrying a new landmark cap and next cap score; LandmarkService treats a null cap as no
 * change.
 */
namespace BoardKings.Landmarks.Signals
{
	using strange.extensions.signal.impl;

	public class LandmarksCapUpdatedSignal : Signal<LandmarksCapUpdateData>
	{
	}

	public class LandmarksCapUpdateData
	{
		public byte? LandmarksCap { get; set; }
		public int? NextLandmarksCapScore { get; set;  }
	}
}

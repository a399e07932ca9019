/*
 * Holds the tutorial and feature-flag models that baked tutorial responses read.
 */
using BoardKings.Game.FeatureFlags;

namespace BoardKings.Tutorial.Server
{
	public class TutorialServerContext
	{
		public ITutorialModel TutorialModel;

		public IFeatureFlagsModel FeatureFlagsModel;
	}
}

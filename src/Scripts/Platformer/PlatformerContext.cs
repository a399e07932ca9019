/*
 * Serializable holder for the active mission bundle, the progression bundles and the quest source
 * type.
 */
using BoardKings.Analytics;
using BoardKings.Platformer.Progression;
using System;

namespace BoardKings.Platformer
{
	[Serializable]
	public class PlatformerContext
	{
		public PlatformerBundle CurrentActiveMissionBundle;
		public PlatformerProgressionBundle[] Bundles;
		public MissionQuestSourceType Source;
	}
}

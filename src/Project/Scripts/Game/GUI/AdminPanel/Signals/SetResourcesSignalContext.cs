/*
 * Either field may be null; the command applies each non-null part on its own.
 */
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;

namespace BoardKings.GUI.AdminPanel.Signals
{
	public class SetResourcesSignalContext
	{
		public PlayerResourcesFieldModel ResourcesFieldModel;
		public int? GainedMissionEnergy;
	}
}

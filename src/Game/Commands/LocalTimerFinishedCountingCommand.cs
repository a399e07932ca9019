/*
 * Raises PlayerDataChangedSignal when a local timer finishes counting, so listeners bound to
 * player data refresh even though no model is changed here.
 */
using BoardKings.Game.StartupSequence.Context;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Game.Commands
{
	public class LocalTimerFinishedCountingCommand : Command
	{
		[Inject]
		public IPlayerModel PlayerModel { get; set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

		public override void Execute()
		{
			PlayerDataChangedSignal.Dispatch();
		}
	}
}

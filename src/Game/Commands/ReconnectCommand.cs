/*
 * Reconnects by sending the player back to the preloader.
 */
using strange.extensions.command.impl;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Context;

namespace BoardKings.Game.Commands
{
	public class ReconnectCommand : Command
	{
		[Inject]
		public LogoutToPreloaderSignal LogoutToPreloaderSignal { get; set; }

		[Inject]
		public LoginContext LoginContext { get; set; }

		[Inject]
		public BKLoadingContext LoadingContext { get; private set; }

		public override void Execute()
		{
			var data = new LogoutToPreloaderData();
			// If the login sequence never finished, the player is sent to manual login selection.
			// Otherwise the session type of the current load is reused.
			if (!LoginContext.LoginSequenceFinished)
			{
				data.SessionType = BKSessionType.ManualLoginSelection;
			}
			else
			{
				data.SessionType = LoadingContext.SessionType;
			}
			LogoutToPreloaderSignal.Dispatch(data);
		}
	}
}

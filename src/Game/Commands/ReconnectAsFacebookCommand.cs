/*
 * Asks to return to the preloader with Facebook as the next session type; LogOutFacebook keeps its
 * default of false.
 */
using BoardKings.Game.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Game.Commands
{
	public class ReconnectAsFacebookCommand : Command
	{
		[Inject]
		public LogoutToPreloaderSignal LogoutToPreloaderSignal { get; private set; }

		public override void Execute()
		{
			var data = new LogoutToPreloaderData { SessionType = BKSessionType.Facebook };
			LogoutToPreloaderSignal.Dispatch(data);
		}
	}
}

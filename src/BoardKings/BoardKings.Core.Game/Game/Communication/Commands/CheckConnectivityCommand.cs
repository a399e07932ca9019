/*
 * Checks internet reachability; when offline, it retains the command until the no-connection popup
 * closes, and the popup's callback then releases it.
 */
using strange.extensions.command.impl;

namespace BoardKings.Game.Communication.Commands
{
	public class CheckConnectivityCommand : Command
	{
		[Inject]
		public IConnectivityService ConnectivityService { get; set; }

		public override void Execute()
		{
			if (!ConnectivityService.IsInternetReachable)
			{
				Retain();
				ConnectivityService.ShowNoConnection(false, Release);
			}
		}
	}
}

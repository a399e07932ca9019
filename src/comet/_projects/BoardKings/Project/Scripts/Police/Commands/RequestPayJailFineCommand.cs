/*
 * Checks locally whether the player can afford the jail fine. If so the pay request goes to the
 * server; otherwise the can't-afford response and the out-of-coins flow are signalled and the
 * server is not contacted.
 */
using BoardKings.Game.Communication;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Player;
using strange.extensions.command.impl;

namespace BoardKings.Police.Commands
{
	public class RequestPayJailFineCommand : Command
	{
		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; set; }

		[Inject]
		public IPlayerModel PlayerModel { get; set; }

		[Inject]
		public StartOutOfCoinsSignal StartOutOfCoinsSignal { get; private set; }

		[Inject]
		public ResponsePayJailFineCantAffordSignal ResponsePayJailFineCantAffordSignal { get; private set; }

		public override void Execute()
		{
			if (PlayerModel.CanPlayerAffordResource(PlayerModel.JailFine))
			{
                GameServerMediatorService.RequestPayJailFine();
			}
			else
			{
                ResponsePayJailFineCantAffordSignal.Dispatch();
                StartOutOfCoinsSignal.Dispatch();
			}
		}
	}
}

/*
 * Sends a go-to-board request by passing the injected RequestGoToBoardData unchanged to the game
 * server mediator. The command does nothing with any reply itself.
 */
using BoardKings.Game.Communication;
using BoardKings.Mingleboard.Data;
using strange.extensions.command.impl;

namespace BoardKings.Mingleboard.Commands
{
	public class RequestGoToBoardCommand : Command
	{
		#region Injections

		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; private set; }

		[Inject]
		public RequestGoToBoardData ParamRequestGoToBoardData { get; private set; }

		#endregion

		#region Public Methods

		public override void Execute()
		{
			GameServerMediatorService.RequestGoToBoard(ParamRequestGoToBoardData);
		}

		#endregion
	}
}

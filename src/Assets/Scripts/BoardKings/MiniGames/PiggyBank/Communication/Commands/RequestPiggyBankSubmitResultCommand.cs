/*
 * Strange IoC command that forwards the injected result float to the game server mediator service
 * as a piggy bank result request. Execute makes exactly one request and keeps no state of its own.
 */
using BoardKings.Game.Communication;
using strange.extensions.command.impl;

namespace BoardKings.MiniGames.PiggyBank.Communication.Commands
{
    public class RequestPiggyBankSubmitResultCommand : Command
    {
        #region Setters and Getters - IoC

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; set; }

        [Inject]
        public float MiniGameResult { get; set; }

        #endregion
        
        public override void Execute()
        {
            GameServerMediatorService.RequestPiggyBankMiniGameResult(MiniGameResult);
        }
    }
}

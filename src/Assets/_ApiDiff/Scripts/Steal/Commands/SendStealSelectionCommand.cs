/*
 * Sends the chosen steal target index to the game server and stores the answer in StealContext for
 * later steps. Retain keeps the command alive until the promise settles. On failure, Fail is
 * called before Release, so the command is reported as failed rather than completed.
 */
using BoardKings.Game.Communication;
using BoardKings.Steal.Communication;
using BoardKings.Steal.Context;
using strange.extensions.command.impl;
using strange.extensions.promise.api;
using BoardKings.GUI;
using MideRel.Logs;
using BoardKings.Logs;

namespace BoardKings.Steal.Commands
{
    public class SendStealSelectionCommand : Command
    {
        [Inject] public IGameServerMediatorService GameServerMediatorService { get; private set; }
        [Inject] public StealContext StealContext { get; private set; }

        public override void Execute()
        {
            Retain();

            IPromise<ServerResponseSteal> findStealPromise = GameServerMediatorService.RequestStealFromKing(StealContext.SelectedIndex);
            findStealPromise.Then(OnStealResponse);
            findStealPromise.Fail(OnStealFailed);
        }

        private void OnStealFailed(System.Exception exception)
        {
            Fail();
            Release();
        }

        private void OnStealResponse(ServerResponseSteal response)
        {
            StealContext.ServerResponseSteal = response;
            Release();
        }
    }
}

/*
 * Registers the tournament response handler with the game server mediator, but only when the
 * injected trial state is Active.
 */
using BoardKings.Game.Communication;
using BoardKings.PlayerTrial.Data;
using BoardKings.RemoteEventService;
using strange.extensions.command.impl;

namespace BoardKings.PlayerTrial.Commands
{
    public class RegisterTrialCommand : Command
    {
        [Inject]
        public ITournamentResponseHandler TournamentResponseHandler { get; private set; }
        
        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }
        
        [Inject]
        public TrialStateType ParamTrialStateType { get; private set; }

        public override void Execute()
        {
            // Every non-Active state returns without registering anything.
            if (ParamTrialStateType != TrialStateType.Active)
            {
                return;
            }
            
            TournamentResponseHandler.RegisterHandler(GameServerMediatorService);
        }
    }
}

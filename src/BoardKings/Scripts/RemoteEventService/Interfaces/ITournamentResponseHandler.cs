/*
 * Attaches tournament response handling to the game server mediator through RegisterHandler.
 */
using BoardKings.Game.Communication;

namespace BoardKings.RemoteEventService
{
    public interface ITournamentResponseHandler
    {
        void RegisterHandler(IGameServerMediatorService gameServerMediatorService);
    }
}

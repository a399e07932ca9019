/*
 * Returns game state in the form of a login server response.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Services
{
    public interface IStateResolutionService
    {
        ServerResponseLogin GetState();
    }
}

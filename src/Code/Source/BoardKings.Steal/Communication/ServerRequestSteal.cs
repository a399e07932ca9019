/*
 * Steal request body that adds an optional byte steal index to BaseServerRequest.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Steal.Communication
{
    public class ServerRequestSteal : BaseServerRequest
    {
        public ServerRequestSteal()
        {
        }
        
        public byte? StealIndex { get; set; }
    }
}

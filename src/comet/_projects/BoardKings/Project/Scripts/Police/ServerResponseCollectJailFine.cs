/*
 * Collect-fine reply type; everything it carries comes from its resource response base.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Police.Communication
{
    public class ServerResponseCollectJailFine : BaseServerPlayerResourceResponse
    {
    }
}

/*
 * Reply to a cancel-transaction request, adding nothing to the base response.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Billing.Communication
{
    public class ServerResponseCancelTransaction : BaseServerResponse
    {
    }
}

/*
 * Server request to start a transaction for the named in-app item.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Billing.Communication
{
    public class ServerRequestStartTransaction : BaseServerRequest
    {
        public string InAppItemToPurchase { get; set; }
    }
}

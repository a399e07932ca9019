/*
 * Request body naming the bundle id the client wants to buy.
 */
using BoardKings.Game.Communication;

namespace BoardKings.GUI.Shop.Communication.ServerObjects
{
    public class ServerRequestPurchaseItem : BaseServerRequest
    {
        public string ItemsBundleIdToPurchase;
    }
}

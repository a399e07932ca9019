/*
 * Purchase reply that carries the bundle id and the items granted, on top of the base resource
 * response.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.GUI.Shop.Communication.ServerObjects
{
    public class ServerResponsePurchaseItem : BaseServerPlayerResourceResponse
    {
        public string ItemsBundleIdToPurchase;
        public List<PurchasedItem> ItemsPurchased; 
    }
}

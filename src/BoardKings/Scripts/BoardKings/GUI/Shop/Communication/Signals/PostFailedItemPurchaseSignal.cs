/*
 * Raised with the raw server response when a purchase reply is missing or not OK.
 */
using BoardKings.GUI.Shop.Communication.ServerObjects;
using MideRel.ServerComms.GameServerComms;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Shop.Communication.Signals
{
    public class PostFailedItemPurchaseSignal : Signal<Response<ServerResponsePurchaseItem>>
    {
        
    }
}

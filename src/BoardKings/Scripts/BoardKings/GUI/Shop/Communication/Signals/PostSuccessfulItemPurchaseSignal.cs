/*
 * Raised after a confirmed purchase with the bundle, the granted items and the new premium total.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Shop;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Shop.Communication.Signals
{
    public class PostSuccessfulItemPurchaseSignal : Signal<ItemsBundle, List<PurchasedItem>, int>
    {
        
    }
}

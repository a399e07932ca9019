/*
 * Asks the shop to open, with the open source and the section to show first.
 */
using BoardKings.Economy;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Shop.Communication.Signals
{
    public class OpenShopSignal : Signal<OpenShopSourceType, PurchaseItemType>
    {
    }
}

/*
 * Popup context types: a base whose every instance gets its own bool confirm promise, and a
 * purchase variant adding text, gem price and analytics name.
 */
using BoardKings.Shop;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;

namespace BoardKings.GUI.Popup
{
    public class ConfirmPopupContext
    {
        public IPromise<bool> ConfirmPromise = new Promise<bool>();
    }

    public class ConfirmPurchasePopupContext : ConfirmPopupContext
    {
        public string ConfirmPopupMainText { get; set; }
        public int ConfirmPopupGemPrice { get; set; }
        public string ConfirmPopupAnalyticsName { get; set; }
    }
}

using BoardKings.GUI.Shop.Communication.Data;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Shop.Communication.Signals
{
    public class PostSuccessfulItemPurchaseSignal : Signal<SuccessfulPurchaseData>
    {
        
    }
}

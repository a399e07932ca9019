/*
 * A signal that carries a ServerResponseLandingQuestPurchase to its listeners.
 */
using BoardKings.Building;
using strange.extensions.signal.impl;

namespace BoardKings.Quests.Signals
{
    public class ResponseLandingQuestPurchaseSuccessSignal : Signal<ServerResponseLandingQuestPurchase>
    {
    }
}

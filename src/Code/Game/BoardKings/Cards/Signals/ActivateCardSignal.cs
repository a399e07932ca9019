/*
 * Signal types for card show and hide animations and god-ray effects; only ActivateCardSignal
 * carries a payload, a CardData.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Cards.Signals
{
    public class ActivateCardSignal : Signal<CardData> { }

    public class CardDismissedSignal : Signal { }

    public class ShowCardAnimationFinished : Signal { }

    public class HideCardAnimationFinished : Signal { }

    public class ShowCardGodRaysEffectSignal : Signal { }

    public class HideCardGodRaysEffectSignal : Signal { }
}

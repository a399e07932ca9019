/*
 * Declares a strange signal whose payload is a promise of DiceLandData.
 */
using BoardKings.Dice;
using strange.extensions.signal.impl;
using strange.extensions.promise.api;

namespace BoardKings.Dice.Signals
{
    public class DiceAnimationStartedSignal : Signal <IPromise<DiceLandData>>
    {

    }
}

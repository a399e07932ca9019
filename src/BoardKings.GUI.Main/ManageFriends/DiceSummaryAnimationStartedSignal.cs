/*
 * Declares a strange signal whose listeners receive a promise and a boolean.
 */
using strange.extensions.promise.api;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.MainPanel.Signals
{
    public class DiceSummaryAnimationStartedSignal : Signal<IPromise, bool>
    {
    }
}

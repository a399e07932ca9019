/*
 * A parameterless signal that CutsceneSystem dispatches after the last step of a cutscene has run.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Cutscenes.Signals
{
    public class CutsceneHasEndedSignal : Signal
    {
    }
}

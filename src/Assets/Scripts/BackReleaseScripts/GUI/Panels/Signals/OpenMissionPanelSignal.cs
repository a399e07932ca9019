/*
 * Declares a StrangeIoC signal type that dispatches one untyped object argument.
 */
using strange.extensions.signal.impl;

namespace BoardKings.MissionPanel.Signals
{
    public class OpenMissionPanelSignal : Signal<object>
    {
       
    }
}

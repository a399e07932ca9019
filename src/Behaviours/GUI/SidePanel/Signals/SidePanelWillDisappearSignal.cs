/*
 * Signal dispatched by SidePanelMediator.Hide when content was active.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.SidePanel.Signals
{
    public class SidePanelWillDisappearSignal : Signal
    {
        
    }
}

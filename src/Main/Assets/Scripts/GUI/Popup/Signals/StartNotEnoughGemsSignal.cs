/*
 * Signal that carries a bottom panel view type and a boolean flag.
 */
using BoardKings.GUI.BottomPanel;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Popup.Signals
{
    public class StartNotEnoughGemsSignal : global::strange.extensions.signal.impl.Signal<BottomPanelViewType, bool>
    {
    }
}

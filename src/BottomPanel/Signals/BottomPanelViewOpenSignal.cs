/*
 * Signal that requests a bottom panel opening, carrying its trigger data.
 */
using strange.extensions.signal.impl;
using BoardKings.GUI.BottomPanel.Data;
namespace BoardKings.GUI.BottomPanel.Signals
{
	public class BottomPanelViewOpenSignal : Signal<BottomPanelTriggerData>
	{

	}
}

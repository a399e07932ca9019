/*
 * Signal carrying the bottom panel type to close and a boolean flag.
 */
using strange.extensions.signal.impl;
namespace BoardKings.GUI.BottomPanel.Signals
{
	public class BottomPanelViewCloseSignal : Signal<BottomPanelViewType, bool>
	{

	}
}

/*
 * Signal carrying a SetResourcesSignalContext from the coins and mission quest panels.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.AdminPanel.Signals
{
	public class RequestSetResourcesSignal : Signal<SetResourcesSignalContext>
	{
	}
}

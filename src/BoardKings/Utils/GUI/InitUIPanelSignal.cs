/*
 * Signal with a panel type and context; a matching LazyUILoader creates that panel hidden.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Utils.GUI
{
	public class InitUIPanelSignal : Signal<UIPanelType, object>
    {
    }
}

/*
 * Signal that carries a ServerResponsePromotionalPopups payload to its listeners.
 */
using BoardKings.GUI.Popup.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Game.Signals
{
	public class ResponsePromotionalPopupSuccessSignal : Signal<ServerResponsePromotionalPopups>
	{
	}
}

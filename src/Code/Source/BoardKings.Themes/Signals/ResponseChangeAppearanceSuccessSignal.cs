/*
 * Signal pairing a change-appearance server reply with its ChangeAppearanceSourceType for
 * listeners.
 */
using BoardKings.Themes.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Themes.Signals
{
	public class ResponseChangeAppearanceSuccessSignal : Signal<ServerResponseChangeAppearance, ChangeAppearanceSourceType>
	{
	}
}

/*
 * Parameterless signal; it carries no data.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GameSettings.Signals
{
	public class UpdateServerSettingsSignal : Signal
	{
	
	}
}

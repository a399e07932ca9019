/*
 * Signal that hands a PresentThemeSelectionData payload to its listeners.
 */
using BoardKings.GUI.SelectTheme;
using strange.extensions.signal.impl;

namespace BoardKings.Themes.Signals
{
	public class PresentThemeSelectionSignal : Signal<PresentThemeSelectionData>
	{
	}
}

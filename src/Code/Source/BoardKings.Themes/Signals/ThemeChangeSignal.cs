/*
 * Signal dispatching a ThemeChangeData to its listeners.
 */
using BoardKings.Themes.Data;
using RSG;
using strange.extensions.signal.impl;

namespace BoardKings.Themes.Signals
{
    public class ThemeChangeSignal : Signal<ThemeChangeData>
    {
    }
}

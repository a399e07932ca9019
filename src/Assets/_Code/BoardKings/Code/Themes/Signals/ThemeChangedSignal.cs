/*
 * Parameterless Strange signal; dispatching it only notifies listeners, with no payload.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Themes.Signals
{
    public class ThemeChangedSignal : Signal
    {
    }
}

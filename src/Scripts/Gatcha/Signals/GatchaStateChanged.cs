using strange.extensions.signal.impl;
using BoardKings.Gatcha.Commands;

namespace BoardKings.Gatcha.Signals
{
    public class GatchaStateChanged : Signal<bool>
    {
    }
}

/*
 * Declares a Signal subclass whose dispatch carries a nullable int.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Inventory.Signals
{
    public class NextThemeToUnlockScoreChangedSignal : Signal<int?> {}
}

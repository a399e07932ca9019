/*
 * Signal carrying a list of byte tile positions for several police.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace BoardKings.Police.Signals
{
    public class DispatchMultiplePoliceToTilesSignal : Signal<List<byte>> {}
}

using System.Collections.Generic;
using BoardKings.Communication.VO;
using strange.extensions.signal.impl;

namespace BoardKings.Police.Signals
{
    public class DispatchMultiplePoliceToTilesSignal : Signal<List<byte>> {}
}

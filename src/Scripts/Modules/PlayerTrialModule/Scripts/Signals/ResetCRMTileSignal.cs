/*
 * Parameterless signal used to reset the CRM tile.
 */
using strange.extensions.signal.impl;

namespace BoardKings.PlayerTrial.Signals
{
    public class ResetCRMTileSignal : Signal {}
}

/*
 * Signal carrying board data and a BuildingUpgradeData list; ResponsePayJailFineSuccessCommand
 * dispatches it after applying the server reply.
 */
using BoardKings.Building;
using System.Collections.Generic;
using BoardKings.Board.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class UnJailPlayerSignal : Signal<BoardData, List<BuildingUpgradeData>> {}
}

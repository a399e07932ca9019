using strange.extensions.signal.impl;
using BoardKings.Board.Data;
using System.Collections.Generic;
using BoardKings.Building;

namespace BoardKings.Player.Signals
{
    /// <summary>
    /// Occurs whenever the player goes back to their board
    /// </summary>
    public class GotBackToPlayerBoardSignal : Signal<BoardData, List<BuildingUpgradeData>>
    {
    }
}

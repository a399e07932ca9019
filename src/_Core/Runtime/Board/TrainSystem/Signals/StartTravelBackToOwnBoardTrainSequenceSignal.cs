/*
 * Starts the train trip back home, carrying the board data and the building upgrade list.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using strange.extensions.signal.impl;

namespace BoardKings.TrainSystem.Signals
{
    public class StartTravelBackToOwnBoardTrainSequenceSignal : Signal<BoardData, List<BuildingUpgradeData>>
    {
    }
}

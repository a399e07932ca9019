/*
 * Train state that users read and write: the last movement data, the station sign, whether the
 * player is on the train, the round count and the remote travel data. It also exposes the train's
 * transform and the signals for each stage of its trips between the local and remote boards; only
 * TrainSystemAnimatingSignal carries movement data.
 */
using BoardKings.TrainSystem.Signals;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.TrainSystem
{
    public interface ITrainSystemService
    {
        TrainMovementData LastMovementData { get; set; }
        TrainStationMinglePlayerSign TrainStationMinglePlayerSign { get; set; }
        bool IsOnTrain { get; set; }
        int RoundsCount { get; set; }
        TravelToRemoteBoardData TravelToRemoteData { get; set; }
        Transform TrainTransform { get; }

        Signal TrainReachedMidWayBackToLocalBoard { get; }
        Signal FinallyDepartTrainFromLocalBoard { get; }
        Signal TrainEnterLocalBoardStation { get; }
        Signal StartSequenceDepartToLocalBoard { get; }
        Signal StartSequenceDepartToRemoteBoard { get; }
        Signal EndTrainLoopSignal { get; }
        Signal TrainArrivedToStationSignal { get; }
        Signal TrainDepartedFromStationSignal { get; }
        Signal TrainLoopStartedSignal { get; }
        Signal TrainLoopEndedSignal { get; }
        Signal<TrainMovementData> TrainSystemAnimatingSignal { get; }
        Signal CameraMovedToDefaultAfterPlayerUnloadSignal { get; }
    }
}

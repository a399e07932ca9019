/*
 * Shared hub for the train sequence. It owns one instance of each signal and exposes it through a
 * getter, so every dispatcher and listener uses the same object. It also holds state that separate
 * parts write and read. In the shown code, the mediator listens to the sequence-start, loop-end,
 * local-station and camera signals. It dispatches the departure, arrival, loop, midway and
 * animation signals, and it reads IsOnTrain.
 */
using BoardKings.Player;
using BoardKings.TrainSystem.Signals;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.TrainSystem
{
    public class TrainSystemService : ITrainSystemService
    {
        /// <summary>
        /// Created once and readonly, so listeners added through the properties stay attached for
        /// the life of the service.
        /// </summary>
        private readonly Signal _trainReachedMidWayBackToLocalBoard = new Signal();
        private readonly Signal _trainEnterLocalBoardStation = new Signal();
        private readonly Signal _finallyDepartTrainFromLocalBoard = new Signal();
        private readonly Signal _startSequenceDepartToLocalBoard = new Signal();
        private readonly Signal _startSequenceDepartToRemoteBoard = new Signal();
        private readonly Signal _endTrainLoopSignal = new Signal();
        private readonly Signal _trainDepartedFromStationSignal = new Signal();
        private readonly Signal _trainArrivedToStationSignal = new Signal();
        private readonly Signal _trainLoopStartedSignal = new Signal();
        private readonly Signal _trainLoopEndedSignal = new Signal();
        private readonly Signal<TrainMovementData> _trainSystemAnimatingSignal = new Signal<TrainMovementData>();
        private readonly Signal _cameraMovedToDefaultAfterPlayerUnloadSignal = new Signal();

        /// <summary>
        /// Plain settable state with no checks. The mediator writes LastMovementData on every view
        /// animation event and sets the sign when it registers.
        /// </summary>
        public TrainMovementData LastMovementData { get; set; }
        public TrainStationMinglePlayerSign TrainStationMinglePlayerSign { get; set; }
        public IPromise LeaderboardWaitPromise { get; set; }
        public bool IsOnTrain { get; set; }
        public int RoundsCount { get; set; }
        public TravelToRemoteBoardData TravelToRemoteData { get; set; }
        public Transform TrainTransform { get; set; }

        public Signal TrainReachedMidWayBackToLocalBoard { get { return _trainReachedMidWayBackToLocalBoard; } }
        public Signal FinallyDepartTrainFromLocalBoard { get { return _finallyDepartTrainFromLocalBoard; } }
        public Signal TrainEnterLocalBoardStation { get { return _trainEnterLocalBoardStation; } }
        public Signal StartSequenceDepartToLocalBoard { get { return _startSequenceDepartToLocalBoard; } }
        public Signal StartSequenceDepartToRemoteBoard { get { return _startSequenceDepartToRemoteBoard; } }
        public Signal EndTrainLoopSignal { get { return _endTrainLoopSignal; } }
        public Signal TrainArrivedToStationSignal { get { return _trainArrivedToStationSignal; } }
        public Signal TrainDepartedFromStationSignal { get { return _trainDepartedFromStationSignal; } }
        public Signal TrainLoopStartedSignal { get { return _trainLoopStartedSignal; } }
        public Signal TrainLoopEndedSignal { get { return _trainLoopEndedSignal; } }
        public Signal<TrainMovementData> TrainSystemAnimatingSignal { get { return _trainSystemAnimatingSignal; } }
        public Signal CameraMovedToDefaultAfterPlayerUnloadSignal { get { return _cameraMovedToDefaultAfterPlayerUnloadSignal; } }
    }
}

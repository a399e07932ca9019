/*
 * Remote-trip signals; starting the trip and selecting a target both carry the travel data.
 */
using strange.extensions.signal.impl;

namespace BoardKings.TrainSystem.Signals
{
    public class StartTravelToRemoteBoardTrainSequenceSignal : Signal<TravelToRemoteBoardData> { }
    public class SelectAttackTargetSignal : Signal<TravelToRemoteBoardData> { }
    public class TrainSequenceFinallyArrivedRemoteBoardSignal : Signal { }
}

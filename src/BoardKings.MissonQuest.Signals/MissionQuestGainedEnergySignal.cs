/*
 * Declares a StrangeIoC signal that carries a MissionQuestEnergyEarnedSignalContext whenever
 * mission quest energy is gained.
 */
namespace BoardKings.MissonQuest.Signals
{
    public class MissionQuestGainedEnergySignal : strange.extensions.signal.impl.Signal<MissionQuestEnergyEarnedSignalContext>
    {
        
    }
}

/*
 * Declares a parameterless StrangeIoC signal dispatched when a mission quest ends successfully.
 */
namespace BoardKings.MissonQuest.Signals
{
    public class MissionQuestEndedSuccessfullySignal : strange.extensions.signal.impl.Signal
    {
        
    }
}

/*
 * Declares a StrangeIoC signal that is dispatched with a single bool when a mission quest flow
 * ends.
 */
namespace BoardKings.MissonQuest.Signals
{
    public class MissionQuestFlowEndedSignal : strange.extensions.signal.impl.Signal<bool>
    {

    }
}

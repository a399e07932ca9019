/*
 * Declares a StrangeIoC signal whose dispatch carries the server's spin-mission-wheel response to
 * start a mission quest flow.
 */
using BoardKings.MissonQuest.Communication;

namespace BoardKings.MissonQuest.Signals
{
    public class MissionQuestFlowStartSignal : strange.extensions.signal.impl.Signal<ServerResponseSpinMissionWheel> { }
}

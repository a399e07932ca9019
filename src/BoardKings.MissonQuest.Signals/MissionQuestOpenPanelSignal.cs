/*
 * Declares a StrangeIoC signal that requests the mission quest panel, passing the
 * MissionQuestSourceType it was opened from.
 */
using BoardKings.Analytics;

namespace BoardKings.MissonQuest.Signals
{
    public class MissionQuestOpenPanelSignal : strange.extensions.signal.impl.Signal<MissionQuestSourceType> { }
}

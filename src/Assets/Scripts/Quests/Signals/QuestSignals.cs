/*
 * Strange IoC signal types for quest events: three carry no data, and the others dispatch a quest
 * view, bunny-pointing data or police quest analytics parameters.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Quests.Signals
{
    public class QuestDataChangedSignal : Signal { }
    public class DisplayAffordableQuestsSignal : Signal { }
    public class LandingQuestUpdatedSignal : Signal { }
    public class QuestViewOpenedSignal : Signal<BaseQuestView> { }
    public class ShowBunnysPointingToQuestSignal : Signal<ShowBunnysPointingToQuestSignalData> { }
    public class SendPoliceQuestAnalyticSignal : Signal<PoliceQuestAnalyticParams> { }
}

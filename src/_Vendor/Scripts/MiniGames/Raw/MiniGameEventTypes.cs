/*
 * Event kinds for the main, choose-one and timer mini game modules, plus a selector naming which
 * module an event relates to, whose default 0 is None.
 */
namespace MiniGames
{
    public enum MiniGameMainEventType
    {
        OnStart,
        OnInputRecived,
        OnLowResult,
        OnHighResult,
        OnNonFatalHit,
        OnFatalHit,
        OnGameTrargetReached,
        OnCollectReward,
        OnFinalReward,
        OnStartNextIterationInReplayableGame
    }

    public enum MiniGameChooseOneEventType
    {
        ChooseOneOnStart,
        ChooseOneOnInitItems,
        ChooseOneOnSelectOne
    }

    public enum MiniGameTimerEventType
    {
        TimerOnComplete
    }

    public enum EventRelatedToMinigameModulType
    {
        None,
        Main,
        ChooseOne,
        Timer
    }
}

/*
 * Mission quest panel displayer whose switches between progression and mission UI, an immediate
 * switch to progression and a loading UI all return promises.
 */
using BoardKings.Game.DisplayManager;
using RSG;

namespace BoardKings.Platformer
{
    public interface IMissionQuestPanelDiplayer : IDisplayer
    {
        IPromise TransitionToProgressionUI();
        IPromise ShowModeTransitionLoadingUI(bool isTransitionToProgression);
        IPromise TransitionToMissionUI();
        IPromise TransitionToProgressionUIImmediate();
    }
}

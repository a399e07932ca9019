/*
 * Displayer that enables or disables the mission quest panel buttons with one flag.
 */
using RSG;
using BoardKings.Game.DisplayManager;

namespace BoardKings.MissonQuest
{
    public interface IMissionQuestPanelButtonsDisplayer : IDisplayer
    {
        void EnableDisablePanelButtons(bool isEnable);
    }
}

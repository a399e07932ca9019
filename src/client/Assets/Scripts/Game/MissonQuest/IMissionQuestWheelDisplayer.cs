/*
 * Mission wheel displayer. Stopping on a result, changing configuration and opening or closing
 * each return a promise, and opening or closing can be made immediate. Enable, icon change and
 * reset are synchronous.
 */
using BoardKings.Game.DisplayManager;
using RSG;

namespace BoardKings.MissonQuest
{
    public interface IMissionQuestWheelDisplayer : IDisplayer
    {
        IPromise StopSpinningWheelOnResult(MissionWheelSpinResult result);
        IPromise ChangeWheelConfiguration(MissionWheelConfig newWheelConfig);
        IPromise OpenCloseWheel(bool doOpen, bool immediate = false);
        void EnableWheel(bool isEnable);
        void ChangeIcon(bool isBossMode, bool immediate = false);
        void ResetWheel();
    }
}

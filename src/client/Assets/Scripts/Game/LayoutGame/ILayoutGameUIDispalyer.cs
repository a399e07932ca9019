/*
 * Contract for the layout mini-game UI, extending IDisplayer. Init wires in the data connections,
 * the values and the choose-one manager. The timer, progress, damage and bubble members drive a
 * round, and IsResultHigh reports its outcome. Activate returns an IEnumerator, so it can be
 * stepped or run as a Unity coroutine. Hide, Show and SetVisibility toggle the view, and
 * SetUILayer picks an alternative layer.
 */
using System;
using System.Collections;
using MiniGames;

namespace BoardKings.LayoutGame
{
    public interface ILayoutGameUIDispalyer : Game.DisplayManager.IDisplayer
    {
        bool FirstTime { get; set; }
        void SetUILayer(bool alternative);
        void Init(MiniGameDataConnections connections, MiniGameDataValues values, MiniGameChooseOneManager chooseManager);
        void SetBubbleInteractable(bool isInteractable);
        void SetupTimer(int secondsLeft, Action onTimerComplete);
        void ResetTimer();
        void InitProgress(MiniGameEnemyData enemyData);
        void SetProgress(MiniGameReachProgression progression);
        void ShowDamage(int damage);
        void ResetProgress();
        IEnumerator Activate();
        bool IsResultHigh();
        void HideProgress();
        void Hide();
        void Show();
        void SetVisibility(bool visible);
    }
}

/*
 * Serializable enemy UI settings: a progress display flag and timer data. The timer data holds a
 * flag, the seconds left, the total seconds for a refresh, refresh points and what starts the
 * timer. MiniGameManager refills the seconds left from the total when the timer completes.
 */
using System;

namespace MiniGames
{
    [Serializable]
    public class MiniGameEnemyUiData
    {
        
        public UiProgressData ProgressData;
        public UiTimerData TimerData;

    }

    [Serializable]
    public class UiTimerData
    {

        public bool HaveTimer;
        public int SecondsTillRefresh;
        public int SecondsRefreshTotal;
        public int RefreshPoints;
        public EnemyTimerStartTriggerType StartTimerTriggerType;

    }
    
    [Serializable]
    public class UiProgressData
    {

        public bool HaveProgress;

    }
    
}

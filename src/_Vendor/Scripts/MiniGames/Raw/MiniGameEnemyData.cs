/*
 * Serializable enemy setup that groups damage, progression, UI and replay data, read by
 * MiniGameManager through the target data.
 */
using System;

namespace MiniGames
{
    [Serializable]
    public class MiniGameEnemyData
    {
        public MiniGameEnemyDamageData DamageData;
        public MiniGameReachProgression ProgressionData;
        public MiniGameEnemyUiData UiData;
        public MiniGameEnemyRePlayAfterTargetReachedData RePlayData;
    }
}

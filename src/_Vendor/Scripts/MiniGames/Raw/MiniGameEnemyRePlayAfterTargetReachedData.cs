/*
 * Replay flag, true by default; a won game restarts only when it is set.
 */
using System;

namespace MiniGames
{
    [Serializable]
    public class MiniGameEnemyRePlayAfterTargetReachedData
    {
        public bool IsRePlayable = true;
    }
}

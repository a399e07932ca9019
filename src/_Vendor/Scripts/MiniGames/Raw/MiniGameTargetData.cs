/*
 * Serializable target: how a win is decided, and the enemy data it uses.
 */
using System;

namespace MiniGames
{
    [Serializable]
    public class MiniGameTargetData
    {
        public MiniGameTargetType TargetType;
        public MiniGameEnemyData EnemyData;
    }
}

/*
 * Serializable pair of damage values for a low result and a high result.
 */
using System;

namespace MiniGames
{
    [Serializable]
    public class MiniGameEnemyDamageData
    {
        public int LowDamage;
        public int HighDamage;
    }
}

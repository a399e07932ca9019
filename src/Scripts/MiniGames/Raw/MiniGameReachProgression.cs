/*
 * Progression from StartValue toward TargetValue. IsReverse is true when the target lies below the
 * start.
 */
using System;

namespace MiniGames
{
    [Serializable]
    public class MiniGameReachProgression
    {
        public int StartValue;
        public int TargetValue;
        public int CurrValue;
        public bool IsReverse => TargetValue < StartValue;
    }
}

/*
 * Base start speeds and sizes for the button effect's particle groups, which each power scales by
 * its multipliers.
 */
using System;

namespace BoardKings.MultiplierEffects
{
    [Serializable]
    public class StartParticalsParams
    {
        public float sSpeedMax_W = 0f;
        public float sSpeedMax_OX = 2f;
        public float sSpeedMax_X = -5f;
        public float sSpeedMax_M = 12f;
        public float sSizeMax_OX = 0.6f;
        public float sSizeMax_X = 0.6f;
        public float sSizeMax_M = 0.1f;
        public float sSizeMax_W = 0.1f;
    }
}

/*
 * Bounce record DieView fills in: hit number, position and reflected motion.
 */
using UnityEngine;

namespace BoardKings.Dice
{
    public class DieBounceData
    {
        public byte HitSequence;
        public Vector3 HitPosition;
        public Vector3 HitInDirection;
    }
}

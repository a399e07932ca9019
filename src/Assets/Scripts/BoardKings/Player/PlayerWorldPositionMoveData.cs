/*
 * Describes a player move in world space as a starting rotation plus an ordered list of steps,
 * each with position, offset, facing, distance, last-step flag and resources earned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Player
{
    public class PlayerWorldPositionMoveData
    {
        public PlayerWorldPositionMoveData()
        {
            // The list is created here and its setter is private, so callers add to it rather than
            // replace it.
            Steps = new List<PlayerWorldPositionStepMoveData>();
        }

        public List<PlayerWorldPositionStepMoveData> Steps { get; private set; }

        public Quaternion StartRotation { get; set; }
    }

    public class PlayerWorldPositionStepMoveData
    {
        public Vector3 StepPosition { get; set; }

        public Vector3 PositionOffset { get; set; }

        public Quaternion Direction { get; set; }

        public float DistanceToMove { get; set; }

        public bool IsLastStep { get; set; }

        public Economy.BKResource ResourcesEarned { get; set; }
    }
}

/*
 * Snapshot of the train's position and mode and of the loop and move camera targets, forwarded
 * with each train animation event.
 */
using UnityEngine;

namespace BoardKings.TrainSystem
{
    public class TrainMovementData
    {
        public Vector3 CameraLookAtLoop;

        public Vector3 CameraLookAtMove;

        public Vector3 CameraPositionLoop;

        public Vector3 CameraPositionMove;

        public Vector3 TrainPosition;

        public TrainModeType TrainMode;
    }
}

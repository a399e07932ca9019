/*
 * Holds scene references for the train sequence, assigned in the Unity inspector, and exposes each
 * one through a read-only property. Other code can then reach the track, train, camera pivots,
 * scenery and station sign without searching the scene itself.
 */
using UnityEngine;
using BoardKings.TrainSystem.Tracks;

namespace BoardKings.TrainSystem
{
    public class TrainSystemProxy : MonoBehaviour
    {
        [SerializeField] private TrainTrack _track;
        [SerializeField] private Train _train;
        /// <summary>
        /// There are separate camera pivots for the looping and the moving phases, plus a look-at
        /// target for the loop; this class only stores them.
        /// </summary>
        [SerializeField] private Transform _trainCameraPivotLoop;
        [SerializeField] private Transform _trainCameraPivotMove;
        [SerializeField] private Transform _trainCameraLookAtPivotLoop;
        [SerializeField] private TrainScenary _trainScenary;
        [SerializeField] private TrainStationMinglePlayerSign _trainStationMinglePlayerSign;

        public TrainTrack Track
        {
            get { return _track; }
        }

        public Train Train
        {
            get { return _train; }
        }

        public Transform TrainCameraPivotLoop
        {
            get { return _trainCameraPivotLoop; }
        }

        public Transform TrainCameraPivotMove
        {
            get { return _trainCameraPivotMove; }
        }

        public Transform TrainCameraLookAtPivotLoop
        {
            get { return _trainCameraLookAtPivotLoop; }
        }

        public TrainScenary TrainScenary
        {
            get { return _trainScenary; }
        }

        public TrainStationMinglePlayerSign MingleSign
        {
            get { return _trainStationMinglePlayerSign; }
        }
    }
}
